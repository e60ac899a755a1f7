/*
 * Birthdate rules read from JSON. Validate only tests whether a date is present: a missing date
 * with Optional false yields a single Optional entry, and any date, whatever its value, yields an
 * empty list.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using Newtonsoft.Json;

namespace Nvidia.GameServices.Validation
{
    public class RegistrationBirthdateRules
    {
        [JsonProperty( "pattern" )]
        public string Pattern { get; set; }

        [JsonProperty( "exactsize" )]
        public int ExactSize { get; set; }

        [JsonProperty( "optional" )]
        public bool Optional { get; set; }

        /// <summary>
        /// Returns a new list on every call, holding at most one entry.
        /// </summary>
        public IList<MemberExpression> Validate( DateTimeOffset? dateOfBirth )
        {
            var violatedRuleFields = new List<MemberExpression>();

            if ( !dateOfBirth.HasValue )
            {
                if ( !Optional )
                {
                    Expression<Func<bool>> memberSelector = () => Optional;
                    violatedRuleFields.Add( memberSelector.Body as MemberExpression );
                }
            }

            return violatedRuleFields;
        }
    }
}
