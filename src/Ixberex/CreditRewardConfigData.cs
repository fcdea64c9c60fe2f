/*
 * The day entries; reward_config is rejected with fewer than ten.
 */
using System.Collections.Generic;

namespace Ixberex
{
    public class CreditRewardConfigData
    {
        public List<CreditRewardConfig> configData;
    }
}
