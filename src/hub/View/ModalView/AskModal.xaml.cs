/*
 * A modal panel whose data context is an AskModalVM built from the question text and the ok
 * action.
 */
using System;
using selbevia.hub.Controls.ModalView;
using selbevia.hub.ViewModel.ModalVM;

namespace selbevia.hub.View.ModalView
{
    public partial class AskModal : ModalPanel
    {
        public AskModal(string question, Action ok)
        {
            InitializeComponent();
            DataContext = new AskModalVM(question, ok);
        }
    }
}
