// Stand-in for MaterialDesignThemes.Wpf.PackIconKind (MaterialDesignThemes is not served on the
// package registry): only the icon names that InterfaceAdapters and the program use (the program names ChartLine and Table in its resources).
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
