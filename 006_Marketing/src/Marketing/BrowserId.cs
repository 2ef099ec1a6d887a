/*
 * Enumerates five named browsers and a Default member.
 */
namespace Marketing
{
    public enum BrowserId
    {
        IE,
        Firefox,
        Chrome,
        Safari,
        Opera,
        /// <summary>
        /// Default holds implicit value 5, the last member.
        /// </summary>
        Default
    }
}
