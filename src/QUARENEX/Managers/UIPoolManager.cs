/*
 * Spawns pooled UI effect prefabs from the pool named "SpawnPool (UI)" and animates them with
 * DOTween, sending each one back to the pool when its animation ends. Init must run before any
 * effect method, because it fills the pool, camera and overlay-parent fields that those methods
 * read. Each tween and sequence calls SetUpdate(true), so the effects keep playing when
 * Time.timeScale changes. The star target, star parent and SoundManager are looked up lazily on
 * first use and then cached.
 */
using System;
using Melsatra;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using PathologicalGames;
using System.Linq;

namespace QUARENEX.Managers
{
    public class UIPoolManager : MonoBehaviour
    {
        public delegate void Callback();
        private SoundManager _SoundManager;
        private GameObject _StarIcon;
        /// <summary>
        /// The result is cached after the first tag lookup. Because Unity treats a destroyed object
        /// as equal to null, the lookup runs again if the cached object has been destroyed.
        /// </summary>
        protected GameObject StarIcon
        {
            get
            {
                if (_StarIcon == null)
                {
                    _StarIcon = GameObject.FindGameObjectWithTag("StarIcon");
                }
                return _StarIcon;
            }
        }
        private GameObject _StarParent;
        protected GameObject StarParent
        {
            get
            {
                if (_StarParent == null)
                {
                    _StarParent = GameObject.FindGameObjectWithTag("StarParent");
                }
                return _StarParent;
            }
        }
        /// <summary>
        /// Resolved through Melsatra.SC.TryResolve on first access. If resolution fails the field
        /// stays null, and the next access tries again.
        /// </summary>
        public SoundManager SoundManager
        {
            get
            {
                if (_SoundManager == null)
                {
                    Melsatra.SC.TryResolve<SoundManager>(out _SoundManager);
                }
                return _SoundManager;
            }
        }

        private PathologicalGames.SpawnPool _spawnPool;
        private Camera _mainCamera;
        private Camera _uiCamera;
        private Transform _overlayItemParent;

        public const string EarnGemEffectPrefab = "EarnGemEffect";
        public const string EarnRatingEffectPrefab = "EarnRatingEffect";
        public const string MagicPowderTextEffectPrefab = "MagicPowderTextEffect";
        public void Init()
        {
            this._spawnPool = PathologicalGames.PoolManager.Pools["SpawnPool (UI)"];
            this._mainCamera = GameObject.Find("MainCamera").GetComponent<Camera>();
            this._uiCamera = GameObject.FindGameObjectWithTag("UICamera").GetComponent<Camera>();
            this._overlayItemParent = GameObject.FindGameObjectWithTag("OverlayItemParent").transform;
        }

        /// <summary>
        /// Pooled instances keep their last transform, so the local position, rotation and scale
        /// are reset after every spawn.
        /// </summary>
        private GameObject Spawn(string prefabName, Transform parent = null)
        {
            var _gameObject = this._spawnPool.Spawn(prefabName, parent).gameObject;
            _gameObject.transform.localPosition = Vector3.zero;
            _gameObject.transform.localRotation = Quaternion.identity;
            _gameObject.transform.localScale = Vector3.one;
            return _gameObject;
        }
        private GameObject Spawn(GameObject prefab, Transform parent = null)
        {
            var _gameObject = this._spawnPool.Spawn(prefab, parent).gameObject;
            _gameObject.transform.localPosition = Vector3.zero;
            _gameObject.transform.localRotation = Quaternion.identity;
            _gameObject.transform.localScale = Vector3.one;
            return _gameObject;
        }
        /// <summary>
        /// After the optional delay, the instance is returned to the pool and re-parented under the
        /// pool's own transform.
        /// </summary>
        public void Despawn(GameObject objectInstance, float delay = 0f)
        {
            this._spawnPool.Despawn(objectInstance.transform, delay, this._spawnPool.transform);
        }

        /// <summary>
        /// Timeline, in seconds: the image fades in over 0.3 outside the sequence. Inside the
        /// sequence the object rises 30 units from 0 to 0.6, the fade-out is inserted at 1.0 and
        /// ends at 1.2, and AppendInterval adds 0.6 after the sequence end. The object is therefore
        /// despawned and the callback run at 1.8.
        /// </summary>
        public void UIEarnGemEffect(Vector3 uiPosition, long amount, Transform parent, Callback callback = null)
        {
            var effectGameObject = Spawn(EarnGemEffectPrefab, null);
            effectGameObject.transform.SetParent(parent);
            effectGameObject.transform.position = uiPosition + new Vector3(0, 15, 0);
            effectGameObject.transform.localScale = Vector3.one;

            var image = effectGameObject.GetComponentInChildren<Image>();
            image.color = new Color(1, 1, 1, 0);
            image.DOFade(1, 0.3f).SetUpdate(true);

            image.transform.localScale = Vector3.one;
            var sequence = DOTween.Sequence();
            sequence.Append(effectGameObject.transform.DOMoveY(effectGameObject.transform.position.y + 30, 0.6f).SetEase(Ease.OutCubic));
            sequence.Insert(1, image.DOFade(0f, 0.2f).SetEase(Ease.OutCubic));
            sequence.AppendInterval(0.6f);
            sequence.AppendCallback(() =>
            {
                this.Despawn(effectGameObject);
                if (callback != null)
                {
                    callback();
                }
            });
            sequence.SetUpdate(true);
            sequence.Play();
        }

        /// <summary>
        /// The effect starts 30 units below the given position, under the overlay parent, with the
        /// canvas group at alpha 0. It rises 10 units over 2.0, fades out from 2.4 to 2.6, and
        /// after the 0.6 interval it is despawned and the callback runs at 3.2.
        /// </summary>
        public void SpawnMagicPowderTextEffect(Vector3 uiPosition, string text, Callback callback = null)
        {
            var effectGameObject = Spawn(MagicPowderTextEffectPrefab, null);
            effectGameObject.transform.SetParent(this._overlayItemParent);
            effectGameObject.transform.position = uiPosition + new Vector3(0, -30, 0);
            effectGameObject.transform.localScale = Vector3.one;

			CanvasGroup canvasGroup = effectGameObject.GetComponent<CanvasGroup>();
            canvasGroup.alpha = 0f;
			Text effectText = effectGameObject.GetComponentInChildren<Text>();
            effectText.text = text;
            canvasGroup.DOFade(1, 0.3f).SetUpdate(true);


            var sequence = DOTween.Sequence();
            sequence.Append(effectGameObject.transform.DOMoveY(effectGameObject.transform.position.y + 10, 2.0f).SetEase(Ease.OutCubic));
            sequence.Insert(2.4f, canvasGroup.DOFade(0f, 0.2f).SetEase(Ease.OutCubic));
            sequence.AppendInterval(0.6f);
            sequence.AppendCallback(() =>
            {
                this.Despawn(effectGameObject);
                if (callback != null)
                {
                    callback();
                }
            });
            sequence.SetUpdate(true);
            sequence.Play();
        }
        public void EarnGemEffect(Vector3 worldPosition, float delay = 0, Callback callback = null)
        {
        }

        /// <summary>
        /// The world position goes to a viewport point through the main camera and then back to a
        /// world point through the UI camera, which places the effect over the world object on the
        /// UI layer. earnRating is capped at 5 stars. Images beyond starCount stay at alpha 0, and
        /// a rating of zero or below shows no stars.
        /// </summary>
        public void EarnRatingEffect(int earnRating, Vector3 worldPosition, Callback callback = null)
        {
            var effectGameObject = Spawn(EarnRatingEffectPrefab, null);

            Vector3 viewportPos = this._mainCamera.WorldToViewportPoint(worldPosition);
            Vector3 newPosition = this._uiCamera.ViewportToWorldPoint(viewportPos);

            effectGameObject.transform.SetParent(this.StarParent.transform);
            effectGameObject.transform.position = newPosition;
            var starIconList = effectGameObject.GetComponentsInChildren<Image>().ToList();
            float delayTime = 0;
            var starCount = earnRating > 5 ? 5 : earnRating;
            //Scale starIcon
            Sequence SeqDelay = DOTween.Sequence();
            // This runs before the loop, while delayTime is still 0, so the icon pulse and the
            // callback fire at 1.6 whatever the star count. The icon scales to 0.8, then back to
            // 0.7 after a further delay of starCount × 0.1.
            SeqDelay.AppendInterval(delayTime + 0.5f + 1.1f);
            SeqDelay.AppendCallback(() =>
            {
                StarIcon.transform.DOScale((Vector3.one * 0.8f), 0.2f).SetUpdate(true).OnComplete(() =>
                {
                    StarIcon.transform.DOScale((Vector3.one * 0.7f), 0.2f).SetDelay(starCount * 0.1f).SetUpdate(true);
                });
                if (callback != null)
                {
                    callback();
                }
            });
            SeqDelay.SetUpdate(true);
            SeqDelay.Play();

            //////////////////////////ANIMATION////////////////////////////////

            for (int i = 0; i < starIconList.Count; i++)
            {
                starIconList[i].transform.localScale = Vector3.one * 0.8f;
                // Each image gets a random local start offset, with x drawn from the range -50 to
                // 50 and y from 50 to 80 as passed to SecureRandom.Range.
                starIconList[i].transform.localPosition = new Vector3(SecureRandom.Range(-50, 50), SecureRandom.Range(50, 80), 0);
                starIconList[i].color = new Color(1, 1, 1, 0);
                if (i < starCount)
                {
                    starIconList[i].DOFade(1, 0.2f).SetDelay(delayTime).SetUpdate(true);
                    starIconList[i].transform.DOScale(1, 0.2f).SetDelay(delayTime).SetEase(Ease.OutBack, 10).SetUpdate(true);
                    // X and Y use separate tweens with different lengths and eases (1 and OutCubic
                    // for X, 1.1 and OutQuad for Y), so each star flies to the icon along a curve.
                    // The sound plays as each star's Y tween completes.
                    starIconList[i].transform.DOMoveX(StarIcon.transform.position.x, 1).SetDelay(delayTime + 0.5f).SetEase(Ease.OutCubic).SetUpdate(true);
                    starIconList[i].transform.DOMoveY(StarIcon.transform.position.y, 1.1f).SetDelay(delayTime + 0.5f).SetEase(Ease.OutQuad).SetUpdate(true).OnComplete(() =>
                    {
                        this.SoundManager.Play("SFX_select_ingredient");
                    });
                    starIconList[i].transform.DOScale(0.65f, 1.1f).SetDelay(delayTime).SetDelay(delayTime + 0.5f).SetUpdate(true);
                    // Each shown star starts 0.15 after the previous one. With earnRating 3, the
                    // delays are 0, 0.15 and 0.3, and delayTime ends at 0.45.
                    delayTime = delayTime + 0.15f;
                }
            }

            Sequence SeqEnd = DOTween.Sequence();
            // The despawn waits delayTime + 1.6 after the loop. With 3 stars that is 2.05, just
            // after the last star lands at 0.3 + 0.5 + 1.1 = 1.9.
            SeqEnd.AppendInterval(delayTime + 0.5f + 1.1f);
            SeqEnd.AppendCallback(() =>
            {
                this.Despawn(effectGameObject);
            });
            SeqEnd.SetUpdate(true);
            SeqEnd.Play();
        }
    }
}
