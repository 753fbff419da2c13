// Stand-in for MaterialDesignThemes.Wpf.PackIconKind (MaterialDesignThemes is not served on the
// package registry): only the icon names that 014 and 018 use (018 names ChartLine and Table in its resources).
namespace MaterialDesignThemes.Wpf
{
    public enum PackIconKind
    {
        Alert,
        AlertCircleOutline,
        CancelCircleOutline,
        ChartLine,
        MagnifyScan,
        Pause,
        Play,
        Stop,
        Table
    }
}
