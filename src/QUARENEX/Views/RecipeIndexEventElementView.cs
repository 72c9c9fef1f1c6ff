/*
 * Drives one event tile on the event page of the recipe index: icon, localized event name and a
 * count of unlocked recipes for that event. The tile hides itself until at least one of the
 * event's recipes is unlocked. Selecting it opens the recipe panel in event mode for this event
 * id.
 */
using System.Linq;
using QUARENEX.Business;
using UnityEngine;
using UnityEngine.UI;

namespace QUARENEX.Views
{
    public class RecipeIndexEventElementView : BaseElementView
    {
        private int _eventId;

        public Image EventIcon;
        public Text EventNameText;
        public Text EventRecipeProgressText;

        public void Init(int eventId)
        {
            _eventId = eventId;
            EventIcon.sprite = ViewManager.UIAtlas.GetSprite("icon_event_" + _eventId);
            EventIcon.SetNativeSize();

            // Other methods.
            Resubscribe();
        }

        public void Resubscribe()
        {
            EventNameText.text = UserService.GetOtherText("EventName", _eventId);
            // Unlike the tool tiles, the total here counts every recipe of the event regardless of
            // diner level.
            var recipeList = UserService.UserRecipeDict.Values.Where(x => x.Recipe.EventId == _eventId).ToList();
            int unlockedRecipeCount = recipeList.Where(x => x.IsUnlocked).Count();
            EventRecipeProgressText.text = unlockedRecipeCount.ToString() + "/" + recipeList.Count.ToString();
            EventRecipeProgressText.gameObject.SetActive(true);
            // With no unlocked recipe the whole tile is hidden, e.g. "0/4" is never shown.
            gameObject.SetActive(unlockedRecipeCount > 0);
        }

        public void OnSelectButtonClick()
        {
            SoundManager.PlayButtonGeneral();

            ViewManager.RecipeIndexPanelView.Close();
            ViewManager.RecipePanelView.Show();
            // An empty tool type makes the recipe panel take its event branch with this id.
            ViewManager.RecipePanelView.Init(string.Empty, _eventId);
        }
    }
}
