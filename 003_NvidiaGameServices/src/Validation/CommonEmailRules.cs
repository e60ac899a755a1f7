/*
 * Email rules read from JSON and applied by Validate, which returns one MemberExpression for each
 * violated rule so callers can tell from the member which setting failed. An empty list means the
 * email passes.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Yeast.Extensions;

namespace Nvidia.GameServices.Validation
{
    public abstract class CommonEmailRules
    {
        [JsonProperty( "pattern" )]
        public virtual string Pattern { get; set; }

        private Regex _compiledPattern;
        /// <summary>
        /// Compiled on first read and cached, so later changes to Pattern are not picked up, and
        /// Pattern must be non-null by then or the Regex constructor throws.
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

        [JsonProperty( "maxsize" )]
        public virtual int MaxSize { get; set; }

        [JsonProperty( "optional" )]
        public virtual bool Optional { get; set; }

        /// <summary>
        /// Blank or null input is checked only against Optional. Non-blank input skips Optional and
        /// can violate MaxSize and Pattern at once: for example, with MaxSize 5, a 7-character
        /// address that fails the regex yields two entries.
        /// </summary>
        public virtual IList<MemberExpression> Validate( string email )
        {
            var violatedRuleFields = new List<MemberExpression>();

            if ( email.IsNullOrWhiteSpace() )
            {
                // Optional email.
                if ( !Optional )
                {
                    Expression<Func<bool>> memberSelector = () => Optional;
                    violatedRuleFields.Add( memberSelector.Body as MemberExpression );
                }
            }
            else
            {
                // Check max character limit.
                if ( email.Length > MaxSize )
                {
                    Expression<Func<int>> memberSelector = () => MaxSize;
                    violatedRuleFields.Add( memberSelector.Body as MemberExpression );
                }

                // Check pattern.
                if ( !CompiledPattern.IsMatch( email ) )
                {
                    Expression<Func<string>> memberSelector = () => Pattern;
                    violatedRuleFields.Add( memberSelector.Body as MemberExpression );
                }
            }

            return violatedRuleFields;
        }
    }
}
