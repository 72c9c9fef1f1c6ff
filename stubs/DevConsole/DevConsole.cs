// Stand-in for the DevConsole asset: the console component keeps its commands by name.
using System.Collections.Generic;
using UnityEngine;

public delegate void TheCommand(string[] args);

public class DevConsole : MonoBehaviour
{
	readonly Dictionary<string, KeyValuePair<string, TheCommand>> _commands = new Dictionary<string, KeyValuePair<string, TheCommand>>();

	// False when a command of that name already exists.
	public bool AddCommand(string name, string description, TheCommand callback)
	{
		if (_commands.ContainsKey(name)) return false;
		_commands.Add(name, new KeyValuePair<string, TheCommand>(description, callback));
		return true;
	}

	public bool DelCommand(string name)
	{
		return _commands.Remove(name);
	}
}
