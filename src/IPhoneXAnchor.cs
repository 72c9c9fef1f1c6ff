/*
 * Holds an Anchoring and an AdjustType choice as fields; Start is empty, so the component itself
 * acts on neither.
 */
using UnityEngine;

public class IPhoneXAnchor : MonoBehaviour
{
    public Anchoring Anchoring;
    public AdjustType AdjustType;

    public void Start()
    {
    }

}

public enum Anchoring
{
    Bottom,
    Top,
    BottomTop,
    TopBottom
}

public enum AdjustType
{
    Sprite,
    UI
}
