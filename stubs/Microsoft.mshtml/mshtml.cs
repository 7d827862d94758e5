// Stand-in for the system's Microsoft.mshtml interop assembly (Internet Explorer's HTML document
// interfaces), which no registry serves and Mono can't host: only the members MainForm names.
namespace mshtml
{
    public interface IHTMLElement
    {
        object getAttribute(string strAttributeName, int lFlags);
    }

    public interface IHTMLEventObj
    {
        IHTMLElement srcElement { get; }
    }

    public interface HTMLInputElement : IHTMLElement
    {
    }
}
