/*
 * Declares a BaseView subclass that adds no members of its own.
 */
using UnityEngine;
using QUARENEX.Managers;
using Melsatra;
using QUARENEX.Views;

public class CheatEventQuest : BaseView
{
}
