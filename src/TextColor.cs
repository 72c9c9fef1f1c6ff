/*
 * Fully opaque display colours for currencies and rarity tiers, built from 8-bit RGBA values.
 * CoinBuy and CashBuy equal Coin and Cash, while GemBuy is white and differs from Gem.
 */
using UnityEngine;

public class TextColor
{
    public TextColor()
    { }
    
    public static Color CoinBuy = new Color32(255, 213, 80, 255);
    public static Color GemBuy = new Color32(255, 255, 255, 255);
    public static Color CashBuy = new Color32(95, 206, 73, 255);
    public static Color Coin = new Color32(255, 213, 80, 255);
    public static Color Gem = new Color32(192, 143, 255, 255);
    public static Color Cash = new Color32(95, 206, 73, 255);
    public static Color MagicPowder = new Color32(47, 207, 244, 255);
    public static Color Common = new Color32(255, 251, 239, 255);
    public static Color Rare = new Color32(66, 227, 251, 255);
    public static Color Epic = new Color32(251, 160, 255, 255);
}
