namespace OBVATO.EbaTv.Mobile.ViewModels
{
    /// <summary>
    /// Address that UrlPage shows in its web view: the tournament's page.
    /// </summary>
    public class UrlViewModel
    {
        public string Url { get; } = "https://www.facebook.com/example-tournament-page";
    }
}
