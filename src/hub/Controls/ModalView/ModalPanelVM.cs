/*
 * A view-model base that remembers its ModalPanel. ModalPanel.OnRouterLoad calls SetCurrentPanel,
 * which stores the panel before invoking the OnSetPanel hook.
 */
using selbevia.hub.Lib;


namespace selbevia.hub.Controls.ModalView
{
    public class ModalPanelVM : BaseViewModel
    {

        protected ModalPanel CurrentModalPanel { get; private set; }

        internal void SetCurrentPanel(ModalPanel panel) {
            CurrentModalPanel = panel;
            OnSetPanel(panel);
        }

        protected virtual void OnSetPanel(ModalPanel panel)
        {

        }
    }
}
