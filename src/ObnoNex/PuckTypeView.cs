/*
 * Each frame, sets the SpriteRenderer's sprite to the puckSprites entry matching
 * Game.Instance.puckType, from PuckOne at index 0 to PuckEight at index 7. The sprite is assigned
 * only when it differs from the current one. Changes to puckType made elsewhere appear on the next
 * frame.
 */
using UnityEngine;

namespace ObnoNex
{
    /// <summary>
    /// Unity adds a SpriteRenderer if one is missing, so Awake finds one.
    /// </summary>
    [RequireComponent(typeof(SpriteRenderer))]
    public class PuckTypeView : MonoBehaviour
    {
        public Sprite[] puckSprites;
        private SpriteRenderer _spriteRenderer;

        private void Awake()
        {
            _spriteRenderer = GetComponent<SpriteRenderer>();
        }

        void Update()
        {
            // Exactly eight sprites are needed so that indices 0 to 7 are valid. With seven, or
            // with an unset array, the sprite is left as it is every frame.
            if (null == _spriteRenderer ||
                puckSprites == null ||
                puckSprites.Length != 8)
                return;

            // A puckType value with no matching case leaves the current sprite in place.
            switch (Game.Instance.puckType)
            {
                case Game.PuckType.PuckOne:
                    if (_spriteRenderer.sprite != puckSprites[0])
                    {
                        _spriteRenderer.sprite = puckSprites[0];
                    }
                    break;

                case Game.PuckType.PuckTwo:
                    if (_spriteRenderer.sprite != puckSprites[1])
                    {
                        _spriteRenderer.sprite = puckSprites[1];
                    }
                    break;

                case Game.PuckType.PuckThree:
                    if (_spriteRenderer.sprite != puckSprites[2])
                    {
                        _spriteRenderer.sprite = puckSprites[2];
                    }
                    break;

                case Game.PuckType.PuckFour:
                    if (_spriteRenderer.sprite != puckSprites[3])
                    {
                        _spriteRenderer.sprite = puckSprites[3];
                    }
                    break;

                case Game.PuckType.PuckFive:
                    if (_spriteRenderer.sprite != puckSprites[4])
                    {
                        _spriteRenderer.sprite = puckSprites[4];
                    }
                    break;

                case Game.PuckType.PuckSix:
                    if (_spriteRenderer.sprite != puckSprites[5])
                    {
                        _spriteRenderer.sprite = puckSprites[5];
                    }
                    break;

                case Game.PuckType.PuckSeven:
                    if (_spriteRenderer.sprite != puckSprites[6])
                    {
                        _spriteRenderer.sprite = puckSprites[6];
                    }
                    break;

                case Game.PuckType.PuckEight:
                    if (_spriteRenderer.sprite != puckSprites[7])
                    {
                        _spriteRenderer.sprite = puckSprites[7];
                    }
                    break;
            }
        }
    }
}
