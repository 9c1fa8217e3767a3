/*
 * Turns a count of items into a grid of equal rectangles on a 1000 by 1000 coordinate space,
 * choosing columns and rows from the square root of the count. The last count and its grid are
 * kept, so a repeated count returns the same list instance that earlier callers received.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using JetBrains.Annotations;

namespace VideoOS.Plugins.AdaptiveView.Client
{
    public class ViewLayoutManager : IViewLayoutManager
    {
        [NotNull]
        private List<Rectangle> _layoutArray;

        private int _numberOfItems;

        /// <summary>
        /// Starts at one item with a single full cell, so a first request for 1 returns this grid.
        /// </summary>
        public ViewLayoutManager()
        {
            _numberOfItems = 1;
            _layoutArray = CreateGrid(1, 1);
        }

        public List<Rectangle> CreateViewLayout(int numberOfItems)
        {
            if (numberOfItems < 0)
                throw new ArgumentOutOfRangeException(nameof(numberOfItems));

            // If the layout is the same just return it
            if (_numberOfItems == numberOfItems)
                return _layoutArray;

            _numberOfItems = numberOfItems;
            var squareResult = Math.Sqrt(numberOfItems);

            // Mod to see if it's a middle number based on number of items.
            var columnModifier = squareResult % 1 >= 0.5 || squareResult % 1 == 0 ? 1 : 0;
            var roundedObjectsResult = Math.Ceiling(squareResult);
            switch (roundedObjectsResult)
            {
                // 1 - Single
                // 2 - Several Layout
                // 3 - Several Layout
                // 4 - Several Layout
                // 5 - Several Layout
                // ... n*n-Several Layout
                case 0:
                case 1:
                    _layoutArray = CreateGrid(1, 1);
                    break;
                case 2:
                    _layoutArray = CreateGrid(2, 1 + columnModifier);
                    break;
                case 3:
                    _layoutArray = CreateGrid(3, 2 + columnModifier);
                    break;
                case 4:
                    _layoutArray = CreateGrid(4, 3 + columnModifier);
                    break;
                case 5:
                    // Counts 17 to 25 give a 5x5 grid, and above 25 the grid is n by n, with n the
                    // rounded-up root.
                    _layoutArray = CreateGrid(5, 5);
                    break;
                default:
                    _layoutArray = CreateGrid((int)roundedObjectsResult, (int)roundedObjectsResult);
                    break;
            }

            return _layoutArray;
        }

        private List<Rectangle> CreateGrid(int columns, int rows)
        {
            var grid = Enumerable.Range(0, columns * rows).Select(_ => Rectangle.Empty).ToList();
            // Integer division leaves a remainder unused, e.g. three columns are 333 wide and
            // cover 999; cells are stored row by row at index row*columns+column.
            var height = 1000 / rows;
            for (int i = 0, width = 1000 / columns; i < rows; i++)
            {
                for (int j = 0; j < columns; j++)
                {
                    grid[i * columns + j] = new Rectangle(width * j, height * i, width, height);
                }
            }
            return grid;
        }
    }
}
