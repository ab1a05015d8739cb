/*
 * Moves a selection through the children of a grid, in row-major order, with directional input,
 * and scrolls the content so the selected row stays in view. The selection is a flat child index
 * into Grid. Left and right step by one, and up and down step by the grid's constraintCount.
 * Activate must run before moves for the row limit to apply. Cancel returns input control to the
 * nearest parent input module.
 */
using UnityEngine;
using UnityEngine.UI;


namespace ObmeRix.UI
{
	public class UCBaseScrollView : XInputUIModule
    {
		public RectTransform GridRect;
		public GridLayoutGroup Grid;

		public GridLayoutGroup CrossGrid;

		public XInputUIModule InputModuleInParent;

        /// <summary>
        /// Row count computed in Activate. At zero (no grid, or no children when Activate ran),
        /// scrolling uses the raw row without clamping.
        /// </summary>
        private int m_maxRow;

        /// <summary>
        /// Resolves components by fixed child paths, so the prefab must keep the "Viewport/Content"
        /// hierarchy for Grid and GridRect to be found.
        /// </summary>
        public override void AutoGetComponents()
        {
            Grid = this.FindComponent<GridLayoutGroup>("Viewport/Content");
            CrossGrid = this.FindComponent<GridLayoutGroup>("Viewport/Cross Content");

            if (Grid != null)
            {
                GridRect = Grid.GetComponent<RectTransform>();
            }

            InputModuleInParent = this.FindFirstParentCompnent<XInputUIModule>();
        }

        protected override void OnInit()
		{
            base.OnInit();

			if (Grid != null)
			{
				GridRect = Grid.GetComponent<RectTransform>();
			}
		}

        public override void Activate()
        {
            base.Activate();

            // 크기가 제한되지 않은 스크롤 가능한 UI를 위해 적용
            if (Grid != null)
            {
                // Rows rounded up. For example, 7 children with constraintCount 3 gives 7/3 = 2
                // full rows, and the remainder 1 adds a row, so 3.
                m_maxRow = Mathf.FloorToInt(Grid.transform.childCount / Grid.constraintCount);
                if (Grid.transform.childCount % Grid.constraintCount > 0)
                {
                    m_maxRow += 1;
                }
            }
        }

        public override void Cancel()
		{
			base.Cancel();

			// Blocks this module's own input and unblocks the parent's, handing control back up
			// the hierarchy.
			SetInputBlock(true);
			InputModuleInParent.SetInputBlock(false);
		}

		protected override void MoveLeft()
		{
			// Stops at the first child. Because the index is flat, a left move from the start of a
			// row goes to the end of the previous row.
			if (_selectedIndex > 0)
			{
				--_selectedIndex;
                RefreshAnchoredPositionOfGridRect();
                _isMove = true;
			}
		}

		protected override void MoveRight()
		{
			// Stops at the last child. A right move from a row's end continues on the next row.
			if (_selectedIndex < Grid.transform.childCount - 1)
			{
				++_selectedIndex;
                RefreshAnchoredPositionOfGridRect();
				_isMove = true;
			}
		}

		protected override void MoveUp()
		{
			if (_selectedIndex >= Grid.constraintCount)
			{
				_selectedIndex -= Grid.constraintCount;
                RefreshAnchoredPositionOfGridRect();
				_isMove = true;
			}
		}

		protected override void MoveDown()
		{
			// A down move is refused when the same column does not exist in the next row, for
			// example index 5 with 3 columns and 7 children.
			if ((_selectedIndex + Grid.constraintCount) < Grid.transform.childCount)
			{
				_selectedIndex += Grid.constraintCount;
                RefreshAnchoredPositionOfGridRect();
				_isMove = true;
			}
		}

        private void RefreshAnchoredPositionOfGridRect()
        {
            // 크기가 제한되지 않은 스크롤 가능한 UI를 위해 적용
            var yPosition = Mathf.FloorToInt(_selectedIndex / Grid.constraintCount);
            if (m_maxRow > 0)
            {
                yPosition = Mathf.Clamp((yPosition - 1), 0, m_maxRow);
            }

			// Offset scales linearly by the fixed factor 124 per row step. In the example above
			// the content moves up by 124.
			GridRect.anchoredPosition = Vector3.up * 124.0f * yPosition;
        }
    }
}
