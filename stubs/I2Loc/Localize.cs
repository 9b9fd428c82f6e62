// I2 Localization stand-in: the Localize component, which writes its term's text to the text component beside it (working replacement).
using System.Reflection;
using UnityEngine;

namespace I2.Loc
{
    public partial class Localize : MonoBehaviour
    {
        public string mTerm = string.Empty;

        public string Term
        {
            get
            {
                return mTerm;
            }
            set
            {
                SetTerm(value);
            }
        }

        private void OnEnable()
        {
            OnLocalize();
        }

        private void Start()
        {
            OnLocalize();
        }

        public void SetTerm(string primary)
        {
            if (!string.IsNullOrEmpty(primary))
            {
                mTerm = primary;
            }
            OnLocalize(true);
        }

        // A missing term leaves the text as it is.
        public void OnLocalize(bool Force = false)
        {
            if (!Force && !isActiveAndEnabled)
            {
                return;
            }
            if (string.IsNullOrEmpty(mTerm) || !LocalizationManager.TryGetTranslation(mTerm, out string text))
            {
                return;
            }
            SetTargetText(text);
        }

        // The target is the first component beside this one with a writable string "text" (TMP text, UI Text, TextMesh).
        private void SetTargetText(string text)
        {
            foreach (Component component in GetComponents<Component>())
            {
                if (component == this || component == null)
                {
                    continue;
                }
                PropertyInfo property = component.GetType().GetProperty("text", BindingFlags.Instance | BindingFlags.Public);
                if (property != null && property.PropertyType == typeof(string) && property.CanWrite)
                {
                    property.SetValue(component, text);
                    return;
                }
            }
        }
    }
}
