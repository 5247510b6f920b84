/*
 * Wraps one HtmlElement, set at construction and afterwards only read, so it can be passed around
 * as a reference.
 */
using System.Windows.Forms;

namespace oles
{
    public class Handle
    {

        private HtmlElement element;

        public Handle(HtmlElement html)
        {
            element = html;
        }

        public HtmlElement Html { get { return element; } }
        
    }
}
