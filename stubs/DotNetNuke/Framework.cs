// Stand-in for DNN Platform's DotNetNuke.Framework.AJAX and DotNetNuke.ComponentModel.ComponentBase.
using System;
using System.Web.UI;

namespace DotNetNuke.Framework
{
    public static class AJAX
    {
        // the page's ScriptManager (the host page has one)
        public static ScriptManager GetScriptManager(Page page)
        {
            return ScriptManager.GetCurrent(page);
        }
    }
}

namespace DotNetNuke.ComponentModel
{
    // DNN's service locator: one instance of TType served as TContract
    public abstract class ComponentBase<TContract, TType> where TType : class, TContract
    {
        static readonly TContract instance = (TContract)Activator.CreateInstance(typeof(TType), true);

        public static TContract Instance
        {
            get { return instance; }
        }
    }
}
