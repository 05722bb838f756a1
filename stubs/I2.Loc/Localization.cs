// Stand-in for I2 Localization (I2.Loc): there are no translation tables, so a term's translation is the term itself;
// Localize writes it (with its LocalizationParamsManager's {[PARAM]} values filled in) to the Text on its object.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        public static string CurrentLanguage { get; set; } = "English";

        public static string GetTranslation(string term) => term;

        public static string GetTermTranslation(string term) => term;
    }

    /// <summary>Every Localize of the game localizes a Text, so one comes with it (a placeholder is a blank label).</summary>
    [RequireComponent(typeof(Text))]
    public class Localize : MonoBehaviour
    {
        [SerializeField] private string _term;

        public string Term
        {
            get => _term;
            set => SetTerm(value);
        }

        public void SetTerm(string primary)
        {
            _term = primary;
            OnLocalize();
        }

        internal void OnLocalize()
        {
            string translation = LocalizationManager.GetTranslation(_term);
            var parameters = GetComponent<LocalizationParamsManager>();
            if (parameters)
            {
                translation = parameters.Apply(translation);
            }
            var text = GetComponent<Text>();
            if (text)
            {
                text.text = translation;
            }
        }
    }

    /// <summary>The game's parameters managers sit on a Localize (NextPlayerAnnouncement reads it), so one comes with it.</summary>
    [RequireComponent(typeof(Localize))]
    public class LocalizationParamsManager : MonoBehaviour
    {
        private readonly Dictionary<string, string> _params = new Dictionary<string, string>();

        public void SetParameterValue(string paramName, string paramValue, bool localize = true)
        {
            _params[paramName] = paramValue;
            if (localize)
            {
                var target = GetComponent<Localize>();
                if (target)
                {
                    target.OnLocalize();
                }
            }
        }

        internal string Apply(string translation)
        {
            if (translation == null)
            {
                return null;
            }
            foreach (var pair in _params)
            {
                translation = translation.Replace("{[" + pair.Key + "]}", pair.Value);
            }
            return translation;
        }
    }
}
