/*
 * Plays a timed serving cutscene over the restaurant map, showing up to three challenge recipes
 * being served and eaten, then completing the chef challenge and returning to the kitchen. Init
 * places the table and NPC over their map counterparts, then starts the coroutine sequence. The
 * sequence runs on real time, with tweens set to unscaled updates, so it advances even when the
 * time scale is zero. Close finishes the challenge and runs at the end through the white-out
 * callback, or early when the skip button is pressed.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Linq;
using DG.Tweening;
using QUARENEX.Business;

namespace QUARENEX.Views
{
  public class OldServeTransitionOverlayView : BasePanelView
  {
    public Text StartText;
    public Text CompleteText;

    public CanvasGroup RecipeContainer;
    public Image RecipeDish;
    public Image RecipeMask;
    public Image RecipeIcon;
    public Image RecipeMaskOutline;

    public Image RestaurantTable;
    public NpcAnimator NpcAnimator;

    public CanvasGroup RecipeBubble;
    public Text RecipeBubbleText;

    public CanvasGroup BottomContainer;

    private Camera _UICamera;
    private bool _inited;

    /// <summary>
    /// Looks up the camera tagged UICamera on first access and caches it for later calls.
    /// </summary>
    public Camera UICamera
    {
      get
      {
        if (_UICamera == null)
        {
          _UICamera = GameObject.FindGameObjectWithTag("UICamera").GetComponent<Camera>();
        }
        return _UICamera;
      }
    }

    public void Init()
    {
      if (!_inited)
      {
        // Converts the map table's world position to a viewport point with the main camera, then
        // back to world space with the UI camera, so the overlay table sits on screen exactly over
        // the map's table.
        Vector3 viewPos = Camera.main.WorldToViewportPoint(ViewManager.MapView.RestaurantTable.transform.position);
        Vector3 worldPos = UICamera.ViewportToWorldPoint(viewPos);
        RestaurantTable.transform.position = worldPos;

        viewPos = Camera.main.WorldToViewportPoint(ViewManager.MapView.NpcChair.transform.position);
        worldPos = UICamera.ViewportToWorldPoint(viewPos);
        NpcAnimator.transform.position = worldPos;
        RectTransform rt = NpcAnimator.GetComponent<RectTransform>();
        // After the NPC is placed at the chair's screen point, it is moved down 70 anchored units.
        rt.anchoredPosition = new Vector2(rt.anchoredPosition.x, rt.anchoredPosition.y - 70f);
      }
      RestaurantTable.sprite = ViewManager.MapView.RestaurantTable.sprite;
      RestaurantTable.SetNativeSize();
      RecipeBubble.alpha = 0f;
      this.RefreshLanguage();
      this.PlayServeAnimation();
    }

    public void PlayServeAnimation()
    {
      NpcAnimator.Init(1, "Sit", true);
      StartCoroutine(this.ServeAnimation());
    }

    private IEnumerator ServeAnimation()
    {
      // Hides the HUD and switches the map to the restaurant cutscene; Close reverses each of
      // these steps.
      ViewManager.HUDView.gameObject.SetActive(false);
      ViewManager.MapView.UpdateMap("Restaurant");
      ViewManager.MapView.EnterCutsceneAnimation("ChefChallenge");
      SoundManager.PlayMusic("BG_serving");
      this.BottomContainer.alpha = 0f;
      StartText.gameObject.SetActive(false);
      CompleteText.gameObject.SetActive(false);
      RecipeContainer.alpha = 0f;
      ViewManager.GameOverlayView.ShowFastWhiteOutOverlay();
      // Timeline: 2.1 s white-out, 1.5 s start text, 0.5 s gap, then the bottom bar appears, 4.1 s
      // in; the skip button only responds from that point.
      yield return new WaitForSecondsRealtime(2.1f);
      SoundManager.Play("SFX_serve_start");
      StartText.gameObject.SetActive(true);
      StartText.transform.localScale = Vector3.one * 0.8f;
      // SetUpdate(true) puts the tween on unscaled time, matching the WaitForSecondsRealtime
      // waits.
      StartText.transform.DOScale(1f, 0.3f).SetEase(Ease.OutBack, 5f).SetUpdate(true);
      yield return new WaitForSecondsRealtime(1.5f);
      StartText.gameObject.SetActive(false);
      yield return new WaitForSecondsRealtime(0.5f);
      this.BottomContainer.alpha = 1f;
      yield return new WaitForSecondsRealtime(1f);

      int count = 1;
      // Skips entries with no Recipe and serves at most the first three; each takes 0.5 + 1.5 +
      // 3×2 + 1 = 9 s, so three recipes add 27 s.
      foreach (UserChefChallengeRecipe userRecipe in UserService.UserChefChallengeRecipeList.Where(x => x.Recipe != null).Take(3))
      {
        RecipeBubble.alpha = 0f;
        string dialogue = "Stunning dish!";
        RecipeBubbleText.text = dialogue.Replace("[RECIPE_NAME]", UserService.GetRecipeText("Name", userRecipe.RecipeId));
        RecipeMask.gameObject.SetActive(true);
        RecipeMask.sprite = null;
        RecipeIcon.sprite = ViewManager.GetRecipeSprite(userRecipe.Recipe.Icon);
        RecipeIcon.SetNativeSize();
        RecipeMaskOutline.gameObject.SetActive(false);
        RecipeContainer.alpha = 0f;
        // From(true) makes the start value relative: the container begins 15 units above its
        // resting position and slides back down over 0.2 s.
        RecipeContainer.GetComponent<RectTransform>().DOAnchorPos(new Vector2(0f, 15f), 0.2f).SetEase(Ease.Linear).From(true).SetUpdate(true);
        RecipeContainer.DOFade(1f, 0.25f).SetEase(Ease.OutQuad).SetUpdate(true);
        yield return new WaitForSecondsRealtime(0.5f);
        this.NpcAnimator.PlayAnimation("Eat");
        yield return new WaitForSecondsRealtime(1.5f);
        SoundManager.Play("SFX_speech_bubble");
        RecipeBubble.DOFade(1f, 0.3f).SetUpdate(true);

        // Reveals the icon in three 2 s steps: mask1 with its outline, then mask2 with its
        // outline, then the mask hidden so the whole icon shows.
        for (int i = 0; i < 3; i++)
        {
          switch (i)
          {
            case 0:
              RecipeMask.sprite = ViewManager.UIAtlas.GetSprite("mask1");
              RecipeMaskOutline.gameObject.SetActive(true);
              RecipeMaskOutline.sprite = ViewManager.UIAtlas.GetSprite("mask1_outline");
              break;
            case 1:
              RecipeMask.sprite = ViewManager.UIAtlas.GetSprite("mask2");
              RecipeMaskOutline.sprite = ViewManager.UIAtlas.GetSprite("mask2_outline");
              break;
            case 2:
              RecipeMask.gameObject.SetActive(false);
              break;
          }
          yield return new WaitForSecondsRealtime(2f);
        }

        RecipeBubble.DOFade(0f, 0.3f).SetUpdate(true);
        RecipeContainer.DOFade(0f, 0.3f).SetUpdate(true);
        this.NpcAnimator.PlayAnimation("Idle");
        count++;
        yield return new WaitForSecondsRealtime(1f);
      }

      yield return new WaitForSecondsRealtime(0.2f);
      this.NpcAnimator.PlayAnimation("FinishGreat");
      SoundManager.Play("SFX_serve_complete");
      CompleteText.gameObject.SetActive(true);
      CompleteText.transform.localScale = Vector3.one * 0.8f;
      CompleteText.transform.DOScale(1f, 0.2f).SetEase(Ease.OutBack, 10f).SetUpdate(true);

      yield return new WaitForSecondsRealtime(2.5f);
      CompleteText.gameObject.SetActive(false);

      yield return new WaitForSecondsRealtime(1f);

      // The white-out overlay calls Close when it finishes.
      ViewManager.GameOverlayView.ShowWhiteOutOverlay(this.Close);
      yield break;
    }

    /// <summary>
    /// Restores the HUD and the kitchen map before completing the challenge. The diner level-up
    /// panel is shown only if the user data flags it.
    /// </summary>
    public override void Close()
    {
      ViewManager.HUDView.gameObject.SetActive(true);
      ViewManager.MapView.LeaveCutsceneAnimation();
      ViewManager.MapView.UpdateMap("Kitchen");
      base.Close();

      // Complete
      UserService.CompleteChefChallenge();

      if (UserService.UserData.ShowDinerLevelUp)
      {
        ViewManager.DinerLevelUpPanelView.Show(true);
        ViewManager.DinerLevelUpPanelView.Init();
      }
    }

    public void OnSkipButtonClick()
    {
      SoundManager.PlayButtonGeneral();
      // Skip works only once the bottom bar is fully visible. StopAllCoroutines halts the
      // sequence, but DOTween tweens already started keep playing.
      if (this.BottomContainer.alpha == 1f)
      {
        this.StopAllCoroutines();
        ViewManager.GameOverlayView.ShowWhiteOutOverlay(this.Close);
      }
    }
  }
}
