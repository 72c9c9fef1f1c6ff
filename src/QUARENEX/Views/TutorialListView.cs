/*
 * Spawns and removes tutorial overlays as the user's tutorial states change. Init calls Subscribe,
 * which watches ActionType on each unfinished tutorial and at once shows any that is already
 * Started. Later changes reach UpdateTutorial through OnActionTypeChanged. UpdateTutorial
 * instantiates a prefab named after the tutorial as a child of this view, or clears the children
 * when a tutorial finishes.
 */
using QUARENEX.Business;
using Melsatra;
using System.Linq.Expressions;
using UnityEngine;

namespace QUARENEX.Views
{
    public class TutorialListView : BaseUIView
    {
        public void Init()
        {
            Subscribe();
        }

        public void Subscribe()
        {
            foreach (var pair in UserService.UserTutorialDict)
            {
                var userTutorial = pair.Value;
                if (userTutorial.ActionType != "Finished")
                {
                    // The tutorial itself is passed as the callback argument, which
                    // OnActionTypeChanged receives as object and casts back. Finished tutorials
                    // are never subscribed.
                    AddDisposable(PropertyWeakSubscription.Subscribe<UserTutorial, string>(userTutorial, () => userTutorial.ActionType, OnActionTypeChanged, userTutorial));
                    if (userTutorial.ActionType == "Started")
                        UpdateTutorial(userTutorial);
                }
            }
        }

        public void OnActionTypeChanged(object userTutorial)
        {
            UpdateTutorial(userTutorial as UserTutorial);
        }

        public void UpdateTutorial(UserTutorial userTutorial)
        {
            if (userTutorial.ActionType == "Finished")
            {
                // Every child is destroyed, not only the view for this tutorial.
                foreach (Transform t in transform)
                    Destroy(t.gameObject);
            }
            else if (userTutorial.ActionType == "Started")
            {
                // The prefab path is Views/UI/Tutorial/ plus the tutorial name. A missing prefab
                // only logs a warning, and other action types are ignored.
                GameObject tutorialObject = Resources.Load("Views/UI/Tutorial/" + userTutorial.TutorialName) as GameObject;
                if (tutorialObject != null)
                {
                    GameObject tutorial = Instantiate(tutorialObject);
                    RectTransform tutorialRect = tutorial.GetComponent<RectTransform>();
                    tutorialRect.SetParent(transform);
                    // The zeroed offsets stretch the instance to fill this view's rect.
                    tutorialRect.anchoredPosition = Vector2.zero;
                    tutorialRect.offsetMax = Vector2.zero;
                    tutorialRect.offsetMin = Vector2.zero;
                    tutorial.transform.localScale = Vector3.one;
                    tutorial.GetComponent<TutorialView>().Init(userTutorial.TutorialName);
                }
                else
                {
                    Debug.LogWarning("no prefab found for tutorial " + userTutorial.TutorialName);
                }
            }
        }
    }
}
