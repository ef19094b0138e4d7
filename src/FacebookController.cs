/*
 * Wraps the Facebook SDK. It initializes the SDK shortly after start, moves the share button
 * through initialize, log in and share in turn, and forwards analytics events. The share link,
 * title, caption, description and image are fixed fields passed unchanged to FeedShare.
 */
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;

public class FacebookController : MonoBehaviour
{
    private string To;
    private System.Uri Link = new System.Uri("http://share.example/tunnelrace");
    private string Title = "VR Tunnel Race Free (2 modes)";
    private string Caption = "VR Tunnel Race icon, so incentive";
    private string Description = "The most futuristic VR game about racing in a time tunnel. Dangerous, hypnotizing is the feelings that could drive you to be dizzy and nausea. Don't be soft. Enjoy it!";
    private System.Uri ImageUrl = new System.Uri("http://images.example/tunnelrace.jpg");
    // Use this for initialization
    void Start()
    {
        // Invoke finds the method by its name string, so renaming Init quietly stops this delayed
        // call.
        Invoke("Init", 1f);

    }

    public void Init()
    {
        //FB initialization
        if (FB.IsInitialized)
        {
            FB.ActivateApp();
        }
        else
        {
            // The callback runs once the SDK has finished setting up, so ActivateApp is called on
            // an initialized SDK.
            FB.Init(delegate
            {
                FB.ActivateApp();
            });

        }
        Debug.Log("Init FB");
    }

    public void FBShareButtonClick()
    {
        // Each press advances one stage. A press before initialization only starts Init and shares
        // nothing. A press while logged out asks for login. Only a press while logged in shares.
        if (!FB.IsInitialized)
        {
            Init();
        }
        else if (!FB.IsLoggedIn)
        {
            Debug.Log("LogInWithReadPermissions");
            // After a successful login HandleResultLogin calls FBShare, so the user does not have
            // to press again.
            FB.LogInWithReadPermissions(new List<string>() { "public_profile", "email" }, HandleResultLogin);
        }
        else
        {
            FBShare();
        }

    }

    public void FBShare()
    {
        Debug.Log("LogInWithReadPermissions");
        if (FB.IsInitialized)
        {
            FB.FeedShare(
                           string.Empty,
                           Link,
                           Title,
                           Caption,
                           Description,
                           ImageUrl,
                           string.Empty,
                           HandleResult);
        }
    }

    protected void HandleResultLogin(IResult result)
    {

        if (result == null)
        {
            return;
        }

        // Some platforms return the empty string instead of null.
        if (!string.IsNullOrEmpty(result.Error))
        {
        }
        else if (result.Cancelled)
        {
        }
        else if (!string.IsNullOrEmpty(result.RawResult))
        {
            // Reached only when the login reported no error, was not cancelled and returned a
            // non-empty raw result; an error or a cancel shares nothing.
            FBShare();
        }
    }

    protected void HandleResult(IResult result)
    {
    }

    //Facebook Analytics
    public void PushEvent(string eventKey, float value, Dictionary<string, object> parameter = null)
    {
        // parameter may stay null when the event carries no extra values.
        FB.LogAppEvent(eventKey, value, parameter);
    }
}
