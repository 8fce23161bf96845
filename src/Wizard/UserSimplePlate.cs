using UnityEngine;

namespace Wizard
{
    /// <summary>
    /// A small player badge (chat member table, tournament room notice): name, emblem and, when
    /// given, the degree.
    /// </summary>
    public class UserSimplePlate : MonoBehaviour
    {
        [SerializeField]
        private UILabel _nameLabel = null;
        [SerializeField]
        private UITexture _emblemTexture = null;
        [SerializeField]
        private UITexture _degreeTexture = null;

        //! The plate's height in the table: its widget's height.
        public int Height
        {
            get
            {
                UIWidget widget = GetComponent<UIWidget>();
                return widget != null ? widget.height : 0;
            }
        }

        public void SetData(string name, Texture emblem, long? degreeId, DegreeHelper.DegreeType degreeType)
        {
            _nameLabel.text = name;
            _emblemTexture.mainTexture = emblem;
            _degreeTexture.gameObject.SetActive(degreeId.HasValue);
            if (degreeId.HasValue)
            {
                DegreeHelper.InitializeDegree(_degreeTexture, degreeId.Value, degreeType);
            }
        }
    }
}
