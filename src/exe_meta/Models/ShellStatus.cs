/*
 * Keeps the shell's shared display state as bindable properties: the current file name, an
 * unsaved-changes flag and start-page visibility. The window title is derived from these values.
 */
using Prism.Mvvm;

namespace exe_meta
{
    public class ShellStatus : BindableBase
    {
        private string _FileName;  
        public string FileName
        {
            get { return _FileName; }
            set
            {   
                // SetProperty returns true only when the value actually changed. Title has no
                // setter and no backing field of its own, so it is re-announced here whenever a
                // value it depends on changes.
                if (SetProperty(ref _FileName, value)) {
                    RaisePropertyChanged(nameof(Title));
                }
            }
        }

        public bool _IsDirty = false;  
        public bool IsDirty
        {
            get { return _IsDirty; }
            set
            {
                if (SetProperty(ref _IsDirty, value)) {
                    RaisePropertyChanged(nameof(Title));
                }
            }
        }

        public bool _IsDispStartPage = true;
        public bool IsDispStartPage
        {
            get { return _IsDispStartPage; }
            set
            {
                SetProperty(ref _IsDispStartPage, value);
            }
        }

        public string AppName { get; } = dll_prx.AppUtil.progName();

        public string Title
        {
            get
            {
                // Example: with AppName "X", FileName "a.json" and IsDirty true, the title is "X -
                // a.json *". A null or empty FileName drops the " - " part, giving "X *".
                string title = AppName;
                if (FileName != null && 0 < FileName.Length) {
                    title += $" - {FileName}";
                }
                if (IsDirty) {
                    title += " *";
                }

                return title;
            }
        }
    }
}
