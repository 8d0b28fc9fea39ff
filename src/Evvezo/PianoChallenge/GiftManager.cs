/*
 * Lets the player open queued gift boxes one at a time, each granting a random number of diamonds.
 * A click plays the opening tweens, decrements the shared gift counter on Static, credits the
 * profile and counts the reward up on screen. A coroutine then either reverses the tweens so the
 * next gift can be opened or, when none remain, fades out and destroys this object. The canOpen
 * flag ignores clicks while a sequence is running.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Evvezo.PianoChallenge
{
    public class GiftManager : MonoBehaviour
    {
        public enum GiftType
        {
            Diamond
        }

        [SerializeField]
        private TweenAlpha _hideGift;

        [SerializeField]
        private UILabel txtNumGift;

        [SerializeField]
        private GameObject giftBox;

        [SerializeField]
        private GameObject giftNoti;

        [SerializeField]
        private GameObject GiftDiamond;

        [SerializeField]
        private TweenScale _shineAnim;

        [SerializeField]
        private AudioSource giftMusicEff;

        public GiftType _giftType;

        [SerializeField]
        private int minDiamondReward = 10;

        [SerializeField]
        private int maxDiamondReward = 30;

        public ResultSceneController resultScene;

        /// <summary>
        /// Cleared on each accepted click and set back only at the end of resetForNextGift; after
        /// the last gift it stays false until the object is destroyed.
        /// </summary>
        private bool canOpen = true;

        private void OnEnable()
        {
            // Refreshes the count label each time the object is shown.
            updateNumGift();
        }

        public void OpenGiftOnClick()
        {
            if (canOpen)
            {
                // Cleared before any tweening starts, so repeated clicks during the animation do
                // nothing.
                canOpen = false;
                TweenAlpha giftBoxTween = giftBox.GetComponent<TweenAlpha>();
                giftBoxTween.enabled = true;
                giftBoxTween.PlayForward();
                _shineAnim.enabled = true;
                _shineAnim.PlayForward();
                giftMusicEff.PlayDelayed(0.3f);
                // The shared counter is decremented here, not by the caller, and the label refresh
                // below shows the new value.
                Static.numberOfGift--;
                giftNoti.SetActive(false);
                updateNumGift();
                if (_giftType == GiftType.Diamond)
                {
                    GiftDiamond.GetComponent<TweenAlpha>().enabled = true;
                    GiftDiamond.GetComponent<TweenAlpha>().PlayForward();
                    // Integer Random.Range excludes its upper bound, so adding one makes it
                    // inclusive: with the defaults 10 and 30, any whole number from 10 to 30 can
                    // be drawn.
                    int DiamondReward = Random.Range(minDiamondReward, maxDiamondReward + 1);
                    if (resultScene != null)
                    {
                        StartCoroutine(resultScene.UpdateDiamondReward(DiamondReward));
                    }
                    AnimationDiamondReward(DiamondReward);
                    // The full amount is credited at once; the label animation only counts up
                    // visually.
                    SingletonMono<ProfileHelper>.Instance.CurrentDiamond += DiamondReward;
                }
                // This check runs after the decrement, so with one gift left before the click the
                // counter is now 0 and the object hides.
                if (Static.numberOfGift > 0)
                {
                    StartCoroutine(resetForNextGift(2f));
                }
                else
                {
                    StartCoroutine(HideGift(4f));
                }
            }
        }

        private void AnimationDiamondReward(int DiamondReward)
        {
            // Tweens a local integer from 0 to the reward over 0.7 seconds after a 0.3 second
            // delay, writing "+n" to the label on each update.
            int animatingScore = 0;
            UILabel txtGiftDiamond = GiftDiamond.GetComponentInChildren<UILabel>();
            DOTween.To(() => animatingScore, delegate (int x)
            {
                animatingScore = x;
            }, DiamondReward, 0.7f).OnUpdate(delegate
            {
                if (txtGiftDiamond != null)
                {
                    txtGiftDiamond.text = "+" + animatingScore;
                }
            }).SetDelay(0.3f).Play<Tweener>();
        }

        /// <summary>
        /// Reverses the opening in the opposite order (diamond, shine, box) with pauses between
        /// steps, then shows the notice and allows clicks again about 1.4 seconds after the given
        /// delay.
        /// </summary>
        private IEnumerator resetForNextGift(float delay)
        {
            yield return new WaitForSeconds(delay);
            if (_giftType == GiftType.Diamond)
            {
                GiftDiamond.GetComponent<TweenAlpha>().enabled = true;
                GiftDiamond.GetComponent<TweenAlpha>().PlayReverse();
            }
            yield return new WaitForSeconds(0.6f);
            _shineAnim.enabled = true;
            _shineAnim.PlayReverse();
            yield return new WaitForSeconds(0.5f);
            TweenAlpha _hideGifBox = giftBox.GetComponent<TweenAlpha>();
            _hideGifBox.enabled = true;
            _hideGifBox.PlayReverse();
            giftNoti.SetActive(true);
            yield return new WaitForSeconds(0.3f);
            canOpen = true;
        }

        private void updateNumGift()
        {
            txtNumGift.text = Static.numberOfGift.ToString();
            // Resets this sprite's tint to opaque white.
            gameObject.GetComponent<UISprite>().color = new Color32(byte.MaxValue, byte.MaxValue, byte.MaxValue, byte.MaxValue);
        }

        /// <summary>
        /// Asks the result scene, where there is one, to show a new best, then destroys this object.
        /// </summary>
        private IEnumerator HideGift(float delay)
        {
            // The caller passes 4 seconds, which keeps the last reward visible before the fade.
            yield return new WaitForSeconds(delay);
            _hideGift.enabled = true;
            _hideGift.PlayForward();
            yield return new WaitForSeconds(0.5f);
            if (resultScene != null)
            {
                resultScene.TryShowNewBest();
            }
            Object.Destroy(gameObject);
        }
    }
}
