/*
 * A numbered block on a tile. Init sets its id, position, sprite and number, and whether it is
 * coloured, and turns the highlight off. Taps reach listeners only while the block is highlighted
 * and not yet coloured. ColorIt moves it to a stored position and marks it coloured, which hides
 * its number.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Game.BELBEREL_Engine.Scripts.Common
{
    public class TileBlockView : DraggbleObject
    {
        [SerializeField] private Image _image;
        [SerializeField] private TextMeshProUGUI _numberLabel;
        [SerializeField] private GameObject _highlight;

        private Vector3 _colorPosition;

        public Vector3Int Coord { get; set; }
        public int Id { get; private set; }
        public bool IsColored { get; private set; }
        public bool IsHighlighted { get; private set; }
        /// <summary>
        /// The decoration level is the block's y coordinate.
        /// </summary>
        public int DecorationLevel => Coord.y;

        public bool IsActive
        {
            get { return gameObject.activeSelf; }
            set { gameObject.SetActive(value); }
        }

        /// <summary>
        /// Highlighted and uncoloured means tappable; once coloured, a block stays untappable.
        /// </summary>
        protected override bool IsTappable => IsHighlighted && !IsColored;

        public void Init(int index, Vector3 position, BlockData blockData, Sprite graphic, bool isColored)
        {
            Id = blockData.Id;
            transform.localPosition = position;
            _image.sprite = graphic;
            // The label is one-based: index 0 shows "1".
            _numberLabel.text = (index + 1).ToString();
            SetColored(isColored);
            SetHighlight(false);
        }

        /// <summary>
        /// Must be set before ColorIt, which otherwise moves the block to the zero vector.
        /// </summary>
        public void SetColorPosition(Vector3 position)
        {
            _colorPosition = position;
        }

        public void SetHighlight(bool isHighlighted)
        {
            IsHighlighted = isHighlighted;
            _highlight.SetActive(isHighlighted);
        }

        public void ColorIt()
        {
            transform.localPosition = _colorPosition;
            SetColored(true);
        }

        private void SetColored(bool isColored)
        {
            IsColored = isColored;
            _numberLabel.gameObject.SetActive(!isColored);
        }
    }
}
