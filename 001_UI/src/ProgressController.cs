/*
 * Base for progress display components: subclasses supply the message and value handling, and the
 * overloads set the message before the value.
 */
using UnityEngine;

public abstract class ProgressController : MonoBehaviour
{
    public abstract string ProgressMsg { get; set; }
    public abstract void UpdateProgress(float progressVal);

    public void UpdateProgress(string msg, float val)
    {
        this.ProgressMsg = msg;
        this.UpdateProgress(val);
    }

    public void UpdateProgress(string msg)
    {
        this.ProgressMsg = msg;
    }
}
