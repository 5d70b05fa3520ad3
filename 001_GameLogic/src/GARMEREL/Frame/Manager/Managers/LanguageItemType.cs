namespace GARMEREL.Frame.Manager.Managers
{
    /// <summary>
    /// 多语言条目类型: text is shown as is, Sprite's value is a texture path.
    /// </summary>
    public enum LanguageItemType
    {
        text,
        Sprite,
    }
}
