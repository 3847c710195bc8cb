using UnityEngine;

/// <summary>
/// The ball of a network match: its serve set-up waits until the session allows it with
/// AllowServeMode (ManagerGame calls it on STATE_SERVE_READY, before SetServe).
/// </summary>
public class NetworkBall : Ball
{
    protected bool serveAllowed = false;

    public void AllowServeMode()
    {
        serveAllowed = true;
    }

    public override void SetServe()
    {
        if (serveAllowed)
        {
            serveAllowed = false;
            base.SetServe();
        }
    }
}
