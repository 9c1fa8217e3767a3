/*
 * Declares producing a list of rectangles, marked never null, for a given number of items.
 */
using System.Collections.Generic;
using System.Drawing;
using JetBrains.Annotations;

namespace VideoOS.Plugins.AdaptiveView.Client
{
    public interface IViewLayoutManager
    {
        [NotNull]
        List<Rectangle> CreateViewLayout(int numberOfItems);
    }
}
