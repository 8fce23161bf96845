/*
 * Sends the CountryCodeSet request carrying one country code string, which SetParameter stores
 * unchanged as Params. Parse adds nothing to the base parsing, so the answer yields only its
 * result code.
 */
using System;
using Cute;

namespace Wizard
{
    public class CountryCodeSetTask : BaseTask
    {
        public CountryCodeSetTask()
        {
            type = ApiType.Type.CountryCodeSet;
        }

        public void SetParameter(string country_code)
        {
            CountryCodeSetTaskParam param = new CountryCodeSetTaskParam();
            param.country_code = country_code;
            Params = param;
        }

        protected override int Parse()
        {
            return base.Parse();
        }

        public class CountryCodeSetTaskParam : BaseParam
        {
            public string country_code;
        }
    }
}
