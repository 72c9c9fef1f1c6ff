/*
 * Declares player animation names as string constants, each value spelled the same as its
 * constant. Idle1 to Idle4 are separate names from Idle, and the class has no other members.
 */
using UnityEngine;

public class PlayerAnimationType
{
    public const string Idle = "Idle";
    public const string Idle1 = "Idle1";
    public const string Idle2 = "Idle2";
    public const string Idle3 = "Idle3";
    public const string Idle4 = "Idle4";
    public const string CheckTool = "CheckTool";
    public const string Walk = "Walk";
    public const string IdleUI = "IdleUI";
    public const string ChangeHead = "ChangeHead";
    public const string ChangeHat = "ChangeHat";
    public const string ChangeBody = "ChangeBody";
    public const string Happy = "Happy";
    public const string Fail = "Fail";
    public const string Sad = "Sad";
    public const string Sit = "Sit";
    public const string Eat = "Eat";
    public const string Wave = "Wave";
    public const string Nervous = "Nervous";
}
