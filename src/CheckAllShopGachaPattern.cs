/*
 * Declares an empty view that derives from BaseView and adds no members of its own.
 */
using QUARENEX.Views;
using UnityEngine;
using UnityEngine.UI;

public class CheckAllShopGachaPattern : BaseView
{
}
