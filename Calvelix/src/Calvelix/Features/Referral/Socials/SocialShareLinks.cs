/*
 * Builds share URLs for Facebook, Reddit and Twitter, percent-escaping every argument with
 * Uri.EscapeDataString. This keeps spaces, '&' or '?' in a link or message from breaking the query
 * string; for example, "a b" becomes "a%20b".
 */
using System;

namespace Calvelix.Features.Referral.Socials
{
    public static class SocialShareLinks
    {
        /// <summary>
        /// Facebook takes only the link, so the caller's message is not used here.
        /// </summary>
        public static string GetFacebookShareLink(string referralLink)
        {
            return "https://www.facebook.com/sharer/sharer.php?u=" + Uri.EscapeDataString(referralLink);
        }

        /// <summary>
        /// Uri.EscapeDataString throws on a null argument, so both the link and the message must be
        /// non-null.
        /// </summary>
        public static string GetRedditShareLink(string referralLink, string message)
        {
            return "https://www.reddit.com/submit" +
                   "?url=" + Uri.EscapeDataString(referralLink) +
                   "&title=" + Uri.EscapeDataString(message);
        }

        public static string GetTwitterShareLink(string referralLink, string message)
        {
            return "https://twitter.com/intent/tweet" +
                   "?url=" + Uri.EscapeDataString(referralLink) +
                   "&text=" + Uri.EscapeDataString(message);
        }
    }
}
