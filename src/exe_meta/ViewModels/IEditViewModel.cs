/*
 * Contract for editor view models that are loaded with one edit-data item and can take focus, plus
 * the value formats an editor can present.
 */
using exe_meta.Models;

namespace exe_meta.ViewModels
{
    public interface IEditViewModel
    {
        bool Init(IEditData data);
        void Focus();
    }

    public enum ParamEditFormatType
    {
        @string,
        uint32,
        integer,
        @true,
        @false,
        @null,
        array,
        @object,
        unknown
    }
} // namespace exe_meta.ViewModels
