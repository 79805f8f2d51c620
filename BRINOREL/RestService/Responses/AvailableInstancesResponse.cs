/*
 * Instance is what Session.Instance holds. Its instance number is what the view models pass to the
 * API, and its name keys cached preferences.
 */
using System.Collections.Generic;

namespace BRINOREL.RestService.Responses
{
    public class AvailableInstancesResponse
    {

        public List<Instance> Instances { get; set; } = new List<Instance>();

    }

    public class Instance
    {
        public int center { get; set; }
        public int subCenter { get; set; }
        public int instance { get; set; }
        public string name { get; set; }
    }
}
