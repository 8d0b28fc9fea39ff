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

        public GiftManager.GiftType _giftType;

        [SerializeField]
        private int minDiamondReward = 10;

        [SerializeField]
        private int maxDiamondReward = 30;

        public ResultSceneController resultScene;

        private bool canOpen = true;

        private void OnEnable()
        {
            this.updateNumGift();
        }

        /// <summary>
        /// canOpen stays false until the reset or hide sequence ends, so taps during the animations
        /// open nothing.
        /// </summary>
        public void OpenGiftOnClick()
        {
            if (this.canOpen)
            {
                this.canOpen = false;
                TweenAlpha component = this.giftBox.GetComponent<TweenAlpha>();
                component.enabled = true;
                component.PlayForward();
                this._shineAnim.enabled = true;
                this._shineAnim.PlayForward();
                this.giftMusicEff.PlayDelayed(0.3f);
                // The shared count drops before the check below, so the last box takes the hide
                // path.
                Static.numberOfGift--;
                this.giftNoti.SetActive(false);
                this.updateNumGift();
                if (this._giftType == GiftManager.GiftType.Diamond)
                {
                    this.GiftDiamond.GetComponent<TweenAlpha>().enabled = true;
                    this.GiftDiamond.GetComponent<TweenAlpha>().PlayForward();
                    // The int overload of Random.Range excludes its upper bound; the +1 makes
                    // maxDiamondReward reachable, giving 10 to 30 with the defaults.
                    int DiamondReward = Random.Range(this.minDiamondReward, this.maxDiamondReward + 1);
                    if (this.resultScene != null)
                    {
                        base.StartCoroutine(this.resultScene.UpdateDiamondReward(DiamondReward));
                    }
                    this.AnimationDiamondReward(DiamondReward);
                    // The profile total is updated at once, while the label counts up over the
                    // animation.
                    SingletonMono<ProfileHelper>.Instance.CurrentDiamond += DiamondReward;
                }
                // Each box after the first waits 2 s, then 0.6 + 0.5 + 0.3 s of reverse tweens,
                // about 3.4 s before the next tap is taken.
                if (Static.numberOfGift > 0)
                {
                    base.StartCoroutine(this.resetForNextGift(2f));
                }
                else
                {
                    base.StartCoroutine(this.HideGift(4f));
                }
            }
        }

        private void AnimationDiamondReward(int DiamondReward)
        {
            int animatingScore = 0;
            UILabel txtGiftDiamond = this.GiftDiamond.GetComponentInChildren<UILabel>();
            // Tweens a local int from 0 to the reward over 0.7 s after a 0.3 s delay, matching the
            // music delay.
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

        private IEnumerator resetForNextGift(float delay)
        {
            yield return new WaitForSeconds(delay);
            if (this._giftType == GiftManager.GiftType.Diamond)
            {
                this.GiftDiamond.GetComponent<TweenAlpha>().enabled = true;
                this.GiftDiamond.GetComponent<TweenAlpha>().PlayReverse();
            }
            yield return new WaitForSeconds(0.6f);
            this._shineAnim.enabled = true;
            this._shineAnim.PlayReverse();
            yield return new WaitForSeconds(0.5f);
            TweenAlpha _hideGifBox = this.giftBox.GetComponent<TweenAlpha>();
            _hideGifBox.enabled = true;
            _hideGifBox.PlayReverse();
            this.giftNoti.SetActive(true);
            yield return new WaitForSeconds(0.3f);
            this.canOpen = true;
            yield break;
        }

        private void updateNumGift()
        {
            this.txtNumGift.text = string.Empty + Static.numberOfGift;
            base.gameObject.GetComponent<UISprite>().color = new Color32(byte.MaxValue, byte.MaxValue, byte.MaxValue, byte.MaxValue);
        }

        /// <summary>
        /// Asks the result scene, where there is one, to show a new best, then destroys this object.
        /// </summary>
        private IEnumerator HideGift(float delay)
        {
            yield return new WaitForSeconds(delay);
            this._hideGift.enabled = true;
            this._hideGift.PlayForward();
            yield return new WaitForSeconds(0.5f);
            if (this.resultScene != null)
            {
                this.resultScene.TryShowNewBest();
            }
            Object.Destroy(base.gameObject);
            yield break;
        }
    }
}
