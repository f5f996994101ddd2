namespace exe_meta.ViewModels
{
    public interface IEditData
    {
    }
} // namespace exe_meta.ViewModels
