/*
 * Forwards command registration and removal to the DevConsole on the same GameObject, returning
 * false when that component is missing and the console's own result otherwise.
 */
using UnityEngine;

[RequireComponent(typeof(DevConsole))]
public class ExtendCommand : MonoBehaviour
{
    public bool AddCommand(string _name, string _description, TheCommand _callback)
    {
        // The console is looked up again on every call instead of being cached.
        DevConsole console = GetComponent<DevConsole>();
        if (console == null)
        {
            return false;
        }

        return console.AddCommand(_name, _description, _callback);
    }

    public bool DelCommand(string _name)
    {
        DevConsole console = GetComponent<DevConsole>();
        if (console == null)
        {
            return false;
        }

        return console.DelCommand(_name);
    }

    void Start()
    {
    }
}
