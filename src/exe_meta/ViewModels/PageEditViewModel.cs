/*
 * Provides an editor pane with nothing to edit. Init accepts only PageEditData, which carries no
 * fields, and Focus does nothing. The constructor takes the same model, shell status and event
 * aggregator as the other editors.
 */
using exe_meta.Models;
using Prism.Mvvm;

namespace exe_meta.ViewModels
{
      class PageEditData : IEditData
      {
      }

      class PageEditViewModel : BindableBase, IEditViewModel
      {
            public PageEditViewModel(ParamModel param, ShellStatus shellStatus, Prism.Events.IEventAggregator ea)
            {
                  Param = param;
                  ShellStatus = shellStatus;
                  Event = ea;
            }

            private ParamModel Param { get; set; }

            public ShellStatus ShellStatus { get; set; }

            private Prism.Events.IEventAggregator Event { get; set; }


            public bool Init(IEditData data)
            {
                  // The type of the edit data alone decides whether this pane accepts it.
                  if ((data is PageEditData) == false) {
                        return false;
                  }

                  return true;
            }

            public void Focus()
            {
            }
      }
}
