/*
 * Modal panel that passes the caller's end action to a new SubscribeModalVM.
 */
using System;
using selbevia.hub.Controls.ModalView;
using selbevia.hub.ViewModel.ModalVM;

namespace selbevia.hub.View.ModalView
{
    /// <summary>
    /// 契約モーダルView
    /// </summary>
    public partial class SubscribeModal : ModalPanel
    {
        /// <summary>
        /// endActionは契約するボタンを押されたらされる終了アクション
        /// </summary>
        public SubscribeModal(Action endAction)
        {
            InitializeComponent();
            // Set after InitializeComponent, so the XAML bindings resolve against this view model.
            DataContext = new SubscribeModalVM(endAction);
        }
    }
}
