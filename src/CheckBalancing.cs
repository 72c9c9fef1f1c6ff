/*
 * Declares a BaseView subclass that adds no members of its own.
 */
using Melsatra;
using UnityEngine;
using QUARENEX.Managers;
using UnityEngine.UI;
using QUARENEX.Views;

public class CheckBalancing : BaseView
{
}
