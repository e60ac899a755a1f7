/*
 * Password rules read from JSON. Validate lists one MemberExpression for each violated rule, and
 * an empty list means the password is accepted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Newtonsoft.Json;
using Yeast.Extensions;

namespace Nvidia.GameServices.Validation
{
    public abstract class CommonPasswordRules
    {
        [JsonProperty( "pattern" )]
        public virtual string Pattern { get; set; }

        [JsonProperty( "patternGroups" )]
        public virtual PatternGroups PatternGroups { get; set; }

        [JsonProperty( "minsize" )]
        public virtual int MinSize { get; set; }

        [JsonProperty( "maxsize" )]
        public virtual int MaxSize { get; set; }

        [JsonProperty( "optional" )]
        public virtual bool Optional { get; set; }

        /// <summary>
        /// A blank password is judged only by Optional. Otherwise MinSize, MaxSize and the
        /// pattern-group count are each checked independently, and PatternGroups must be set,
        /// because its compiled list is read for every non-blank password.
        /// </summary>
        public virtual IList<MemberExpression> Validate( string password )
        {
            var violatedRuleFields = new List<MemberExpression>();

            // Optional password.
            if ( password.IsNullOrWhiteSpace() )
            {
                // If password is not provided then the given password rules doesn't matter.
                if ( !Optional )
                {
                    Expression<Func<bool>> memberSelector = () => Optional;
                    violatedRuleFields.Add( memberSelector.Body as MemberExpression );
                }
            }
            else
            {
                // Check min character limit.
                if ( password.Length < MinSize )
                {
                    Expression<Func<int>> memberSelector = () => MinSize;
                    violatedRuleFields.Add( memberSelector.Body as MemberExpression );
                }

                // Check max character limit.
                if ( password.Length > MaxSize )
                {
                    Expression<Func<int>> memberSelector = () => MaxSize;
                    violatedRuleFields.Add( memberSelector.Body as MemberExpression );
                }

                // Counts how many group patterns match anywhere in the password and compares that
                // count with Required. For example, with Required 3 and four patterns of which
                // only two match, a PatternGroups entry is added.
                var allPatterns = PatternGroups.CompiledPatterns;
                var matches = allPatterns.Where( pattern => pattern.IsMatch( password ) ).ToList();

                // Check pattern groups logical OR rules.
                if ( matches.Count < PatternGroups.Required )
                {
                    Expression<Func<PatternGroups>> memberSelector = () => PatternGroups;
                    violatedRuleFields.Add( memberSelector.Body as MemberExpression );
                }
            }

            return violatedRuleFields;
        }
    }
}
