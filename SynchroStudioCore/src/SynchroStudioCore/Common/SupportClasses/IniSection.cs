/*
 * Stores one INI section so that it can be written back with its comments and key order intact.
 * IniSection keeps three linked structures. _tokensList holds every comment and data token in file
 * order, _data finds a data token by case-insensitive IniKey, and _tokenKeys maps a token object
 * back to its key for output. Every data token must be present in all three, which AddData and
 * RemoveData keep in step, while comments live only in the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SynchroStudioCore.Common.SupportClasses
{
    /// <summary>
    /// Keys compare without regard to case by lower-casing Key, so "Speed" and "SPEED" hash and
    /// compare equal; a null Key throws on any dictionary lookup.
    /// </summary>
    public struct IniKey
    {
        public string Key
        {
            get; set;
        }
        public string CaseInsensitiveKey
        {
            get
            {
                return Key.ToLower();
            }
        }
        public IniKey(string key)
        {
            Key = key;
        }
        public override int GetHashCode()
        {
            return CaseInsensitiveKey.GetHashCode();
        }
        public override bool Equals(object obj)
        {
            IniKey comparisonObj;
            if (obj is IniKey)
            {
                comparisonObj = (IniKey)obj;
            }
            else
            {
                //In any case where the type doesn't line up just return false.
                return false;
            }
            return comparisonObj.CaseInsensitiveKey.Equals(this.CaseInsensitiveKey);
        }
    }
    public class IniSection
    {
        private Dictionary<IniKey, IniToken> _data = new Dictionary<IniKey, IniToken>();
        /// <summary>
        /// IniToken does not override equality, so this map and the list removal find tokens by
        /// reference.
        /// </summary>
        private Dictionary<IniToken, IniKey> _tokenKeys = new Dictionary<IniToken, IniKey>();
        private List<IniToken> _tokensList = new List<IniToken>();

        public string CaseSensitiveName
        {
            get;
            private set;
        }

        public IniSection(string name)
        {
            CaseSensitiveName = name;
        }

        public void AddSemicolonComment(string comment)
        {
            _tokensList.Add(new IniToken() { Type = IniTokenType.SemicolonComment, Value = comment });
        }
        public void AddNumberComment(string comment)
        {
            _tokensList.Add(new IniToken() { Type = IniTokenType.NumberComment, Value = comment });
        }

        /// <summary>
        /// An existing key in any casing keeps its position and its first spelling, and only the
        /// value changes. For example, Speed=30 followed by AddData("SPEED", "40") leaves Speed=40
        /// in the same place.
        /// </summary>
        public void AddData(string key, string value)
        {
            IniKey test = new IniKey(key);
            if (_data.ContainsKey(test))
            {
                _data[test].Value = value;
            }
            else
            {
                IniToken newToken = new IniToken() { Type = IniTokenType.Data, Value = value };
                _data.Add(test, newToken);
                _tokenKeys.Add(newToken, test);
                _tokensList.Add(newToken);
            }
        }

        /// <summary>
        /// Absent keys are ignored.
        /// </summary>
        public void RemoveData(string key)
        {
            IniKey test = new IniKey(key);
            if (_data.ContainsKey(test))
            {
                IniToken token = _data[test];
                _data.Remove(test);
                _tokenKeys.Remove(token);
                _tokensList.Remove(token);
            }
        }

        public string GetData(string key, string defaultValue)
        {
            IniKey test = new IniKey(key);
            if (_data.ContainsKey(test))
            {
                return _data[test].Value;
            }
            return defaultValue;
        }

        /// <summary>
        /// Returns data only, in dictionary order rather than file order.
        /// </summary>
        public string[] GetAllData()
        {
            return _data.Keys.Select(x => x.Key + "=" + _data[x].Value).ToArray();
        }

        /// <summary>
        /// Yields lines lazily in file order: comments verbatim and data as Key=Value.
        /// </summary>
        public IEnumerable<string> GetAllTokens()
        {
            return _tokensList.Select(x => x.Type == IniTokenType.Data ? _tokenKeys[x].Key + "=" + x.Value : x.Value);
        }

        /// <summary>
        /// Comments are always appended, even when the destination already holds the same text. A
        /// data token is copied only if the destination lacks its key, so the destination's values
        /// win.
        /// </summary>
        public void CopyWithoutDuplicates(IniSection destination)
        {
            foreach (var token in _tokensList)
            {
                switch (token.Type)
                {
                    case IniTokenType.Data:
                        if (!destination._data.ContainsKey(_tokenKeys[token])) destination.AddData(_tokenKeys[token].Key, token.Value);
                        break;
                    case IniTokenType.SemicolonComment:
                        destination.AddSemicolonComment(token.Value);
                        break;
                    case IniTokenType.NumberComment:
                        destination.AddNumberComment(token.Value);
                        break;
                    default:
                        // Any other IniTokenType value stops the copy partway with
                        // NotSupportedException.
                        throw new NotSupportedException();
                }
            }
        }
    }

    public class IniToken
    {
        public IniTokenType Type
        {
            get; set;
        }
        public string Value
        {
            get; set;
        }
    }
}
