/*
 * Three event argument types, each taking one value at construction and exposing it read-only:
 * postback argument text, a toolbar item, or a whole toolbar.
 */
using System;

namespace solroRio.DataReports.Web
{
    public class PostBackEventArgs : EventArgs
    {
        private string postBackArgs;

        /// <summary>
        /// The text is stored as passed, null included, with no parsing or checks.
        /// </summary>
        public PostBackEventArgs(string postBackArgs) {
            this.postBackArgs = postBackArgs;
        }

        public string PostBackArgs {
            get { return this.postBackArgs; }
        }
    }

    public class ToolbarItemRenderEventArgs : EventArgs {
        private ToolBarItem toolbarItem;

        public ToolbarItemRenderEventArgs(ToolBarItem toolbarItem) {
            this.toolbarItem = toolbarItem;
        }

        public ToolBarItem ToolbarItem {
            get { return this.toolbarItem; }
        }

    }

    public class ToolbarRenderEventArgs : EventArgs {
       private ToolBar toolbar;

        public ToolbarRenderEventArgs(ToolBar toolbar) {
            this.toolbar = toolbar;
        }

        public ToolBar Toolbar {
            get { return this.toolbar; }
        }
    }

}
