using Melsatra;
using UnityEngine;
using QUARENEX.Managers;
using QUARENEX.Controllers;
using UnityEngine.UI;
using QUARENEX.Views;

/// <summary>
/// Holds no members.
/// </summary>
public class CheckBalancing : BaseView
{
}
