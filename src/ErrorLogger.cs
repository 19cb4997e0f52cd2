/*
 * Component that creates an ErrorLogHandler in Start and calls its Stop when the component is
 * destroyed.
 */
using UnityEngine;

public class ErrorLogger : MonoBehaviour
{
    ErrorLogHandler myFileLogHandler;

    void Start ()
    {
        myFileLogHandler = new ErrorLogHandler();
    }

    private void OnDestroy()
    {
        if(myFileLogHandler != null)
        myFileLogHandler.Stop();
    }
}
