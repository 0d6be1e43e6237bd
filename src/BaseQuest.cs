using UnityEngine;

/// <summary>
/// The quest under way; its steps report here whether the current step is done.
/// </summary>
public class BaseQuest : MonoBehaviour
{
    public bool StepCompleted { get; private set; }

    public void Completed(bool completed)
    {
        StepCompleted = completed;
    }
}
