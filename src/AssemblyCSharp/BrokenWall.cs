/*
 * Declares an empty class whose only member is a parameterless constructor, holding no state.
 */
using UnityEngine;



namespace AssemblyCSharp
{
    public class BrokenWall
    {
        public BrokenWall()
        {
        }
    }
}
