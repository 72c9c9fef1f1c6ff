using UnityEngine;
using QUARENEX.Managers;
using Melsatra;
using QUARENEX.Controllers;
using QUARENEX.Views;

/// <summary>
/// Holds no members.
/// </summary>
public class CheatEventQuest : BaseView
{
}
