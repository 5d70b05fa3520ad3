namespace GARMEREL.Frame.Manager.Managers.PageManager
{
    /// <summary>
    /// 页面层级, one UIRoot layer and one page stack each.
    /// </summary>
    public enum PageLayerType
    {
        Normal,
        Fixed,
        Popup,
    }
}
