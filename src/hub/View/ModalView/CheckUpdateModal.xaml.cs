/*
 * A modal panel bound to a CheckUpdateModalVM, which receives the version data and the update and
 * play actions unchanged.
 */
using System;
using selbevia.hub.Lib.Dto;
using selbevia.hub.Controls.ModalView;
using selbevia.hub.ViewModel.ModalVM;

namespace selbevia.hub.View.ModalView
{
    public partial class CheckUpdateModal : ModalPanel
    {
        public CheckUpdateModal(VersionDto version, Action update, Action play)
        {
            InitializeComponent();
            DataContext = new CheckUpdateModalVM(version, update, play);
        }
    }
}
