namespace GARMEREL.Frame.Manager.Managers
{
    /// <summary>
    /// 多语言条目类型: Text is shown as is, Sprite's value is a texture path.
    /// </summary>
    public enum LanguageItemType
    {
        Text,
        Sprite,
    }
}
