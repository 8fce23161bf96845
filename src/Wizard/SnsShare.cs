/*
 * Shares text through a service's web share address. PostSocial builds one text from the parts,
 * URL-escapes it and opens the address for the chosen service with the text appended.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

namespace Wizard
{
    public static class SnsShare {
        /// <summary>
        /// Only the two listed types have an address; any other type makes URL throw
        /// KeyNotFoundException.
        /// </summary>
        private static readonly Dictionary<eSnsShare, string> SNS_SHARE_URL_DIC = new Dictionary<eSnsShare, string>(new eSnsShare_DictComparer()) {
            { eSnsShare.LINE, "http://line.me/R/msg/text/?" },
            { eSnsShare.TWITTER, "http://twitter.com/intent/tweet?text=" }
        };

        static string URL(this eSnsShare _SnsType) {
            return SNS_SHARE_URL_DIC[_SnsType];
        }

        public static void PostSocial(eSnsShare _snsType, string _text, string _url, string _texttap, string _tags, string _imagePath) {
            var shareText = createPostText(_text, _url, _texttap, _tags);
            Application.OpenURL(URL(_snsType) + UnityWebRequest.EscapeURL(shareText));
            
        }

        // SNSがインストールされているかどうか
        public static bool IsInstallPackage(eSnsShare _snsType) {
            return true;
        }

        /// <summary>
        /// Each non-empty part goes on its own line, and space-separated tags become hashtags. For
        /// example, "Hi", "u", "" and "a b" give "Hi", "u" and "#a #b" on three lines.
        /// </summary>
        private static string createPostText(string _text, string _url, string _texttap, string _tags) {
            var ret = _text;
            if(!string.IsNullOrEmpty(_url)) { ret += System.Environment.NewLine + _url; }
            if(!string.IsNullOrEmpty(_texttap)) { ret += System.Environment.NewLine + _texttap; }
            if(!string.IsNullOrEmpty(_tags)) { ret += System.Environment.NewLine + "#" + string.Join(" #",_tags.Split(' ')); }
            return ret;
        }
    }


    /// <summary>
    /// Compares enum values directly and hashes each value by its integer.
    /// </summary>
    public class eSnsShare_DictComparer : IEqualityComparer<eSnsShare> {
        public bool Equals(eSnsShare _x, eSnsShare _y) {
            return (_x == _y);
        }
        public int GetHashCode(eSnsShare _obj) {
            return (int)_obj;
        }
    }
}
