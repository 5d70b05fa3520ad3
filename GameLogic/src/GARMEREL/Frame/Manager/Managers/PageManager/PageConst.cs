/// <summary>
/// 页面编号; each one has an item in the page config asset.
/// </summary>
public enum PageConst
{
    START_PAGE,
    OPTION_PAGE,
    MOBILE_PAGE,
    HUD_PAGE,
    BOOK_PAGE,
    PASSWORD_PAGE,
}
