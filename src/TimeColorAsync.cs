/*
 * Ping-pongs a shared static value between about 0.05 and 0.95, taking about nine seconds each way
 * with len 10. While increment is true the value falls.
 */
using UnityEngine;

public class TimeColorAsync : MonoBehaviour
{
    public static float timeAsync;
    public static bool increment=true;
    public const float len = 10f;
    // Update is called once per frame
    void Update()
    {
        if (increment)
        {
            timeAsync -= Time.deltaTime / len;
        }
        else
        {
            timeAsync += Time.deltaTime / len;
        }

        if (timeAsync > 0.95)
            increment = true;

        if (timeAsync < 0.05)
            increment = false;
    }
}
