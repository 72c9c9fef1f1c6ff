/*
 * Drives one face-down card on the gacha board. ResetLayout clears the card and turns it face
 * down, and then one of the Update methods places an ingredient, a currency bonus or coins on it.
 * A click flips the card with a two-step scale tween. When the flip ends, the card reports what it
 * held to the gacha panel taken in Init, so Init must run before any click.
 */
using System;
using DG.Tweening;
using QUARENEX.Business;
using QUARENEX.Services;
using UnityEngine;
using UnityEngine.UI;

namespace QUARENEX.Views
{
	public class ShopGachaTileView : BaseElementView
	{
		public GachaItemInfo BonusItem = null;
		public Image Background;
		public Image ItemIcon;
		public Image Block;
		public FadeObject HintObject;
		public Ingredient Ingredient
		{
			get;
			set;
		}
		public int IngredientQuantity
		{
			get;
			set;
		}
		public int BonusCoin {
			get; set;
		}
		public bool Shown {
			get; set;
		}

		private ShopGachaPanelView _parent;

		public void Init()
		{
			_parent = ViewManager.ShopGachaPanelView;
		}

		public void ResetLayout(bool isEventGacha)
		{
			Ingredient = null;
			IngredientQuantity = 0;
			BonusItem = null;
			BonusCoin = 0;
			Shown = false;
			ItemIcon.gameObject.SetActive(false);
			// The back at full width and the face at zero width leave the card closed;
			// PlayShowAnimation reverses these two scales to flip it.
			Block.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			Background.transform.localScale = new Vector3(0.0f, 1.0f, 1.0f);
			if (isEventGacha)
			{
				Block.sprite = ViewManager.UIAtlas.GetSprite("shop_gacha_card_event");
			}
			else
			{
				Block.sprite = ViewManager.UIAtlas.GetSprite("shop_gacha_card");
			}
			HintObject.enabled = false;
		}

		public void UpdateIngredientInfo(Ingredient ingredient, int quantity)
		{
			Ingredient = ingredient;
			IngredientQuantity = quantity;
			ItemIcon.gameObject.SetActive(true);
			ItemIcon.sprite = ViewManager.UIAtlas.GetSprite(Ingredient.Icon);
			// Ingredients get a 60x60 icon, while currency bonuses and coins below use 50x50.
			ItemIcon.GetComponent<RectTransform>().SetSize(new Vector2(60, 60));
		}

        public void UpdateShopGachaBonus(GachaItemInfo bonusItem)
        {
			BonusItem = bonusItem;
			ItemIcon.gameObject.SetActive(true);
			ItemIcon.sprite = ViewManager.UIAtlas.GetSprite("icon_" + BonusItem.CurrencyType.ToLower());
			ItemIcon.GetComponent<RectTransform>().SetSize(new Vector2(50, 50));
		}

        public void UpdateBonusCoin(int amount)
        {
			BonusCoin = amount;
			ItemIcon.gameObject.SetActive(true);
			ItemIcon.sprite = ViewManager.UIAtlas.GetSprite("icon_coin");
			ItemIcon.GetComponent<RectTransform>().SetSize(new Vector2(50, 50));
		}

		public void OnItemButtonClick()
		{
			// Clicks are ignored until the PatternHintDialog tutorial is finished, and also when
			// the card is already shown or the panel reports no attempts or items left.
			if (!UserService.IsTutorialFinished("PatternHintDialog"))
			{
				return;
			}
			if (!Shown && _parent.HasAttemptCountAndItem())
			{
				CheckHideHint();
				// A card with neither an ingredient nor a bonus item plays the incorrect sound,
				// even if it holds coins.
				if (Ingredient == null && BonusItem == null)
				{
					SoundManager.Play("SFX_card_incorrect");
				}
				else
				{
					SoundManager.Play("SFX_card_select");
				}
				PlayShowAnimation(() =>
				{
					if (Ingredient != null)
					{
						_parent.CheckUnlockIngredient(Ingredient,
							IngredientQuantity);
					}
					if (BonusItem != null)
					{
						_parent.CheckUnlockShopGachaBonus(BonusItem);
					}
					if (BonusCoin > 0)
                    {
						_parent.CheckUpdateBonusCoin(BonusCoin);
					}
					// Rewards are reported before the attempt count is updated, and the hint check
					// runs last and only for ingredient cards.
					_parent.UpdateAttemptCount(false);
					if (Ingredient != null)
					{
						_parent.CheckShowHintAfterFlip(this);
					}
				});
			}
		}

		public void PlayShowAnimation(Action callback = null)
		{
			// Input is blocked for the length of the flip, and the overlay is hidden only after
			// the callback has run.
			ViewManager.GameOverlayView.ShowBlocker();
			Shown = true;
			if (Ingredient != null || BonusItem != null || BonusCoin > 0)
			{
				Background.sprite = ViewManager.UIAtlas.GetSprite("shop_gacha_card_ingredient");
			}
			else
			{
				Background.sprite = ViewManager.UIAtlas.GetSprite("shop_gacha_card_empty");
			}
			var block = Block.transform;
			// Each half takes 0.1 s: the back shrinks to zero width, then the face grows to full
			// width, 0.2 s in total.
			block.DOScaleX(0.0f, 0.1F).OnComplete(() =>
			{
				var bg = Background.transform;
				bg.DOScaleX(1.0f, 0.1F).OnComplete(() =>
				{
					if (callback != null)
					{
						callback();
					}
					ViewManager.GameOverlayView.HideOverlay();
				});
			});
		}

		public void PlayHideAnimation()
		{
			Shown = true;
			var bg = Background.transform;
			// This reverses the flip: the face shrinks first, then the back grows back.
			bg.DOScaleX(0.0f, 0.1F).OnComplete(() =>
			{
				var block = Block.transform;
				block.DOScaleX(1.0f, 0.1F);
			});
		}

		public void CheckShowHint()
		{
			if (!Shown)
			{
				// The hint is turned on only for cards not yet shown.
				HintObject.enabled = true;
			}
		}

		public void CheckHideHint()
		{
			if (HintObject.enabled)
			{
				HintObject.enabled = false;
			}
		}
	}
}
