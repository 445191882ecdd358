/*
 * Holds one node's layout data: its position, its size and the area in pixels. For a text node,
 * CalculateArea measures the text in the style's font and stores the rounded-up size and its
 * product as the area.
 */
using System.Drawing;

namespace Docs.Services
{
    internal class Render
    {
        public HtmlNode OwnerNode;
        public Point position;
        public Size size;
        public int area;
        public bool unwashedChild;

        public Render(HtmlNode ownerNode)
        {
            OwnerNode = ownerNode;
            position = Point.Empty;
            size = Size.Empty;
            area = 0;
            unwashedChild = false;
        }

        /// <summary>
        /// Calculate the area of the tags that composes the linegrid
        /// </summary>
        public void CalculateArea()
        {

            if (OwnerNode is HtmlTag)
            {
                HtmlNodeCollection nodes = ((HtmlTag)OwnerNode).Nodes;
                foreach (HtmlNode node in nodes)
                {
                }
            }
            else
            {
                // The 1x1 bitmap exists only to supply a Graphics for measuring, and the using
                // blocks dispose the bitmap, graphics and font afterwards.
                using (Bitmap bitMap = new Bitmap(1, 1))
                using (Graphics graphics = Graphics.FromImage(bitMap))
                using (Font font = OwnerNode.style.GridFont.ToDrawingFont())
                {
                    System.Drawing.SizeF sizef =
                        graphics.MeasureString(((HtmlText)OwnerNode).Text, font);

                    // Size.Ceiling rounds each dimension up, so a measure of 20.3 x 14.1 gives 21
                    // x 15 and an area of 315.
                    size = Size.Ceiling(sizef);
                    area = size.Height * size.Width;
                }
            }
        }
    }
}
