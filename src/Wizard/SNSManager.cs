/*
 * Gives scene code a singleton component whose PostSocial passes every argument unchanged to
 * SnsShare.PostSocial.
 */
using UnityEngine;

namespace Wizard
{
    public class SNSManager : SingletonMonoBehaviour<SNSManager> {
        public void PostSocial(eSnsShare _snsType, string _text ,string _url, string _texttap, string _tags = "", string _imagePath = "") {
            SnsShare.PostSocial(_snsType, _text, _url, _texttap, _tags, _imagePath);
        }
    }
}
