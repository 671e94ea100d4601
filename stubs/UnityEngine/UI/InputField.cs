// Stand-in for the Unity engine (UnityEngine.UI.InputField, Dropdown): plain, runs the game's code headless.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
        public enum ContentType { Standard, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Pin, Custom }
        public enum CharacterValidation { None, Integer, Decimal, Alphanumeric, Name, EmailAddress }

        public delegate char OnValidateInput(string text, int charIndex, char addedChar);

        [Serializable]
        public class OnChangeEvent : UnityEvent<string> { }
        [Serializable]
        public class SubmitEvent : UnityEvent<string> { }

        [SerializeField] Text m_TextComponent;
        [SerializeField] string m_Text = "";
        [SerializeField] ContentType m_ContentType;
        [SerializeField] CharacterValidation m_CharacterValidation;
        [SerializeField] OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        [SerializeField] SubmitEvent m_OnEndEdit = new SubmitEvent();

        public OnValidateInput onValidateInput { get; set; }
        public OnChangeEvent onValueChanged => m_OnValueChanged;
        public SubmitEvent onEndEdit => m_OnEndEdit;
        public Text textComponent { get => m_TextComponent; set => m_TextComponent = value; }
        public CharacterValidation characterValidation { get => m_CharacterValidation; set => m_CharacterValidation = value; }

        public ContentType contentType
        {
            get => m_ContentType;
            // Here the content type sets only the character validation; Unity also sets the line,
            // input and keyboard types.
            set
            {
                m_ContentType = value;
                if (value == ContentType.IntegerNumber || value == ContentType.Pin) m_CharacterValidation = CharacterValidation.Integer;
                else if (value == ContentType.DecimalNumber) m_CharacterValidation = CharacterValidation.Decimal;
                else if (value == ContentType.Alphanumeric) m_CharacterValidation = CharacterValidation.Alphanumeric;
                else if (value == ContentType.Name) m_CharacterValidation = CharacterValidation.Name;
                else if (value == ContentType.EmailAddress) m_CharacterValidation = CharacterValidation.EmailAddress;
                else if (value != ContentType.Custom) m_CharacterValidation = CharacterValidation.None;
            }
        }

        public string text
        {
            get => m_Text;
            set
            {
                string s = "";
                foreach (char c in value ?? "")
                {
                    // Each char is checked against the text built so far, not the old text, so
                    // "--5" under Integer becomes "-5", and a rejected char returns '\0' and is
                    // dropped.
                    char v = onValidateInput != null ? onValidateInput(s, s.Length, c) : Validate(s, c);
                    if (v != '\0') s += v;
                }
                // A value that validates to the current text sends no onValueChanged.
                if (m_Text == s) return;
                m_Text = s;
                if (m_TextComponent != null) m_TextComponent.text = s;
                m_OnValueChanged.Invoke(s);
            }
        }

        char Validate(string s, char c)
        {
            switch (m_CharacterValidation)
            {
                case CharacterValidation.Integer:
                    return char.IsDigit(c) || (c == '-' && s.Length == 0) ? c : '\0';
                case CharacterValidation.Decimal:
                    return char.IsDigit(c) || (c == '-' && s.Length == 0) || (c == '.' && !s.Contains(".")) ? c : '\0';
                case CharacterValidation.Alphanumeric:
                    return char.IsLetterOrDigit(c) ? c : '\0';
                case CharacterValidation.Name:
                    if (char.IsLetter(c)) return s.Length == 0 || s[s.Length - 1] == ' ' ? char.ToUpper(c) : char.ToLower(c);
                    return c == ' ' && s.Length > 0 && s[s.Length - 1] != ' ' ? c : '\0';
                case CharacterValidation.EmailAddress:
                    return char.IsLetterOrDigit(c) || "@._-+!#$%&'*/=?^`{|}~".IndexOf(c) >= 0 ? c : '\0';
            }
            return c;
        }
    }

    public class Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            public string text;
        }

        [Serializable]
        public class DropdownEvent : UnityEvent<int> { }

        [SerializeField] List<OptionData> m_Options = new List<OptionData>();
        [SerializeField] DropdownEvent m_OnValueChanged = new DropdownEvent();

        public List<OptionData> options => m_Options;
        public DropdownEvent onValueChanged => m_OnValueChanged;
    }
}
