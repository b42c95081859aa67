/*
 * Runs its check in the constructor and reports failures to Unity's console: one constructor fails
 * on a null GameObject, the other on a false bool, and both pass the message and level to alert.
 */
using UnityEngine;

public class Assertion
{
    public Assertion (GameObject hasObject, string ifNotExistMsg = "GameObject is null", int alertLevel = DialogType.Error) {
        if (hasObject == null) alert(ifNotExistMsg, alertLevel);
        // alertLevel = 1 - default debug.log alertLevel = 2 - warning , alertLevel = 3 - error
    }

    /// <summary>
    /// Picks the log call by level: DialogType.Error goes to LogError, 2 to LogWarning, and any
    /// other value to plain Log.
    /// </summary>
    void alert (string msg, int alertLevel) {
        if (alertLevel == DialogType.Error) {
            Debug.LogError(msg);
            return;
        }
        else if (alertLevel == 2) {
            Debug.LogWarning(msg);
            return;
        }
        Debug.Log(msg);
    }
    public Assertion (bool stat, string ifStatFalse = "something wrong", int alertLevel = DialogType.Error) {
        if (!stat) alert(ifStatFalse, alertLevel);
        // alertLevel = 1 - default debug.log alertLevel = 2 - warning , alertLevel = 3 - error
    }

}
