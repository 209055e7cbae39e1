// Stand-in for Telerik's RadMenu, which no registry here serves: renders its items, opens sub-items
// on a click and raises ItemClick through the page's own postback script.
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Telerik.Web.UI
{
    public enum AnimationType { OutQuint }

    public class AnimationSettings
    {
        public AnimationType Type { get; set; }
        public int Duration { get; set; }
    }

    public class RadMenuItemGroupSettings
    {
        public int OffsetX { get; set; }
        public int OffsetY { get; set; }
    }

    public class RadMenuItemCollection : List<RadMenuItem> { }

    public class RadMenuItem : WebControl
    {
        public RadMenuItem()
        {
            PostBack = true;
        }

        public string Text { get; set; }
        public string ImageUrl { get; set; }
        public string HoveredImageUrl { get; set; }
        public string ExpandedImageUrl { get; set; }
        public string FocusedCssClass { get; set; }
        public bool PostBack { get; set; }
        public RadMenuItemGroupSettings GroupSettings { get; } = new RadMenuItemGroupSettings();
        public RadMenuItemCollection Items { get; } = new RadMenuItemCollection();
    }

    public class RadMenuEventArgs : EventArgs
    {
        public RadMenuEventArgs(RadMenuItem item)
        {
            Item = item;
        }

        public RadMenuItem Item { get; private set; }
    }

    public delegate void RadMenuEventHandler(object sender, RadMenuEventArgs e);

    public class RadMenu : WebControl, IPostBackEventHandler
    {
        public RadMenu() : base(HtmlTextWriterTag.Div) { }

        public string Skin { get; set; }
        /// <summary>
        /// Never rendered or called here, while Telerik's menu runs this client function before an
        /// item click and can cancel it.
        /// </summary>
        public string OnClientItemClicking { get; set; }
        public bool ClickToOpen { get; set; }
        /// <summary>
        /// Both animations are kept but unused, so groups open and close at once.
        /// </summary>
        public AnimationSettings ExpandAnimation { get; } = new AnimationSettings();
        public AnimationSettings CollapseAnimation { get; } = new AnimationSettings();
        public RadMenuItemCollection Items { get; } = new RadMenuItemCollection();

        public event RadMenuEventHandler ItemClick;

        protected override void RenderContents(HtmlTextWriter writer)
        {
            RenderItems(writer, Items, "");
        }

        // Each item's postback argument is its path of indexes, e.g. "0:1".
        void RenderItems(HtmlTextWriter writer, RadMenuItemCollection items, string path)
        {
            for (int i = 0; i < items.Count; i++)
            {
                RadMenuItem item = items[i];
                bool opens = ClickToOpen && item.Items.Count > 0;
                item.Attributes.AddAttributes(writer);
                if (opens)
                    writer.AddAttribute(HtmlTextWriterAttribute.Onclick, "var g = this.nextElementSibling; g.style.display = g.style.display ? '' : 'none';");
                else if (item.PostBack)
                    writer.AddAttribute(HtmlTextWriterAttribute.Onclick, Page.ClientScript.GetPostBackEventReference(this, path + i));
                writer.RenderBeginTag(HtmlTextWriterTag.Div);
                if (!string.IsNullOrEmpty(item.ImageUrl))
                {
                    writer.AddAttribute(HtmlTextWriterAttribute.Src, ResolveClientUrl(item.ImageUrl));
                    writer.AddAttribute(HtmlTextWriterAttribute.Alt, "");
                    writer.RenderBeginTag(HtmlTextWriterTag.Img);
                    writer.RenderEndTag();
                }
                writer.Write(HttpUtility.HtmlEncode(item.Text));
                writer.RenderEndTag();
                if (item.Items.Count == 0)
                    continue;
                if (opens)
                    writer.AddStyleAttribute(HtmlTextWriterStyle.Display, "none");
                // Sub-items keep the text colour of a skin, whatever the menu's own ForeColor.
                writer.AddStyleAttribute(HtmlTextWriterStyle.Color, "initial");
                writer.RenderBeginTag(HtmlTextWriterTag.Div);
                RenderItems(writer, item.Items, path + i + ":");
                writer.RenderEndTag();
            }
        }

        public void RaisePostBackEvent(string eventArgument)
        {
            RadMenuItemCollection items = Items;
            RadMenuItem item = null;
            foreach (string index in eventArgument.Split(':'))
            {
                item = items[int.Parse(index)];
                items = item.Items;
            }
            ItemClick?.Invoke(this, new RadMenuEventArgs(item));
        }
    }
}
