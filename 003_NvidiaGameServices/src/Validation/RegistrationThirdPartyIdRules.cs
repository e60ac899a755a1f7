/*
 * A third-party id rule read from JSON. Validate returns a single Optional entry when the id is
 * null or whitespace and Optional is false, and an empty list in every other case.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using Newtonsoft.Json;
using Yeast.Extensions;

namespace Nvidia.GameServices.Validation
{
    public class RegistrationThirdPartyIdRules
    {
        [JsonProperty( "optional" )]
        public bool Optional { get; set; }

        public IList<MemberExpression> Validate( string thirdPartyId )
        {
            var violatedRuleFields = new List<MemberExpression>();

            if ( thirdPartyId.IsNullOrWhiteSpace() && !Optional )
            {
                Expression<Func<bool>> memberSelector = () => Optional;
                violatedRuleFields.Add( memberSelector.Body as MemberExpression );
            }

            return violatedRuleFields;
        }
    }
}
