/*
 * Lays children out row by row: Pack packs each child, works out the row and column counts, sizes
 * each column to its widest child and each row to its tallest, then places each child at its cell
 * corner plus its own info-based position and fits the grid to its children when asked.
 */
using UnityEngine;

namespace Priralin
{
    public class UIControl_Grid : UIControl_Container
    {
        public UIControl_Grid()
        {
        }

        /// <summary>
        /// Fills row-major, so child x sits in column x mod columns and row x div columns; the
        /// arrays must have room for every child, which the counts from Pack ensure.
        /// </summary>
        private void ComputeGridCellSizes(float[] rowHeights, float[] columnWidths)
        {
            int numChildren = children.Count;

            int column = 0;
            int row = 0;
            for (int x = 0; x < rowHeights.Length; ++x)
                rowHeights[x] = 0;

            for(int x = 0; x < columnWidths.Length; ++x)
                columnWidths[x] = 0;


            for (int x = 0; x < numChildren; ++x)
            {
                UIControl c = children[x];
                columnWidths[column] = Mathf.Max(columnWidths[column], c.width);
                rowHeights[row] = Mathf.Max(rowHeights[row], c.height);
                
                if (++column >= columnWidths.Length)
                {
                    column = 0;
                    ++row;
                }
            }
        }

        /// <summary>
        /// The encoded spacing is read against the parent's dimensions, and it is 0 without a
        /// parent or a spacing value.
        /// </summary>
        private float GetSpacing()
        {
            float spacing = 0;
            if (info.spacing != null && parent != null)
            {
                Rect overallParentDim = parent.dimensions;
                UIControl.ReadEncodedDimension(info.spacing, overallParentDim, false, ref spacing);
            }

            return spacing;
        }

        public override void Pack()
        {
            foreach (UIControl c in children)
            {
                c.Pack();
            }

            int numChildren = children.Count;

            // Negative counts act as 0, which means "derive". 0 and 0 gives a square grid: 5
            // children give ceil(sqrt 5) = 3 by 3. A fixed 2 columns with 5 children gives 3 rows,
            // as do fixed rows too few for the children.
            int rows = Mathf.Max(info.rows, 0);
            int columns = Mathf.Max(info.columns, 0);

            // Calculate the rows and columns
            if((rows == 0 && columns == 0))
            {
                // do a square grid
                rows = Mathf.CeilToInt(Mathf.Sqrt(numChildren));
                columns = rows;
            }
            else if(rows == 0 || (columns > 0 && rows * columns < numChildren))
            {
                // Also reached when both counts are set but too small for the children, in which
                // case rows grows and columns stays.
                rows = Mathf.CeilToInt((float)numChildren / columns);
            }
            else if(columns == 0)
            {
                columns = Mathf.CeilToInt((float)numChildren / rows);
            }

            // Compute the max width and height for each grid row/column
            float[] rowHeights = new float[rows];
            float[] columnWidths = new float[columns];
            ComputeGridCellSizes(rowHeights, columnWidths);

            AlignControls(rowHeights, columnWidths);

            // size to fit the grid if desired
            FitChildren();
        }

        /// <summary>
        /// The grid's own width and height are set to the current cell's size before each child
        /// positions itself from its info, and the saved dim restores the real size at the end; for
        /// example, column widths 40 and 60 with spacing 5 put the second column at x 45.
        /// </summary>
        private void AlignControls(float[] rowHeights, float[] columnWidths)
        {
            float spacing = GetSpacing();

            // Align the controls to the found grid cell widths
            float xa = 0;
            float ya = 0;
            int ca = 0;
            int ra = 0;
            Rect dim = dimensions;
            for(int x = 0; x < children.Count; ++x)
            {
                UIControl child = children[x];
                width = columnWidths[ca];
                height = rowHeights[ra];
                child.SetPositionFromInfo(child.info);
                child.position = child.position + new Vector2(xa, ya);
                xa += columnWidths[ca] + spacing;

                ++ca;
                if(ca >= columnWidths.Length)
                {
                    xa = 0.0f;
                    ya += rowHeights[ra] + spacing;
                    ++ra;
                    ca = 0;
                }
            }

            dimensions = dim;
        }
    }
}
