/*
 * Display-name rules read from JSON and checked by Validate the same way as the email rules, but
 * with a minimum length as well. Each violated rule adds the MemberExpression of its setting, and
 * an empty list means the name is accepted.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Yeast.Extensions;

namespace Nvidia.GameServices.Validation
{
    public class RegistrationDisplayNameRules
    {
        [JsonProperty( "pattern" )]
        public string Pattern { get; set; }

        private Regex _compiledPattern;
        /// <summary>
        /// Compiled lazily once and cached, so Pattern must be set before the first non-blank name
        /// is validated, and later changes to it are ignored.
        /// </summary>
        public virtual Regex CompiledPattern
        {
            get
            {
                if ( _compiledPattern == null )
                {
                    _compiledPattern = new Regex( Pattern, RegexOptions.Compiled | RegexOptions.Singleline );
                }

                return _compiledPattern;
            }
        }

        [JsonProperty( "minsize" )]
        public int MinSize { get; set; }

        [JsonProperty( "maxsize" )]
        public int MaxSize { get; set; }

        [JsonProperty( "optional" )]
        public bool Optional { get; set; }

        /// <summary>
        /// Blank input is tested only against Optional, and otherwise length and pattern are
        /// checked independently. For example, with MinSize 3 and MaxSize 16 the name "ab" gets a
        /// MinSize entry, plus a Pattern entry if the regex also finds no match.
        /// </summary>
        public IList<MemberExpression> Validate( string displayName )
        {
            var violatedRuleFields = new List<MemberExpression>();

            if ( displayName.IsNullOrWhiteSpace() )
            {
                // Optional display name.
                if ( !Optional )
                {
                    Expression<Func<bool>> memberSelector = () => Optional;
                    violatedRuleFields.Add( memberSelector.Body as MemberExpression );
                }
            }
            else
            {
                // Check min character limit.
                if ( displayName.Length < MinSize )
                {
                    Expression<Func<int>> memberSelector = () => MinSize;
                    violatedRuleFields.Add( memberSelector.Body as MemberExpression );
                }

                // Check max character limit.
                if ( displayName.Length > MaxSize )
                {
                    Expression<Func<int>> memberSelector = () => MaxSize;
                    violatedRuleFields.Add( memberSelector.Body as MemberExpression );
                }

                // Check pattern.
                if ( !CompiledPattern.IsMatch( displayName ) )
                {
                    Expression<Func<string>> memberSelector = () => Pattern;
                    violatedRuleFields.Add( memberSelector.Body as MemberExpression );
                }
            }

            return violatedRuleFields;
        }
    }
}
