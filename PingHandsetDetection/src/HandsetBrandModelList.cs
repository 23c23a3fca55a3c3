/*
 * Groups one brand's ID and name with its handset models as a list of (handset ID, model name)
 * pairs; the brand fields are set once in the constructor and only read afterwards.
 */
using System.Collections.Generic;
using TalvoLio.Data.Enums;
using TalvoLio.Data.Ping;
using Portal.Core.Domain.Model.Handsets;
using Portal.Infrastructure.DataAccess;
using log4net;

namespace PingHandsetDetection
{
    internal class HandsetBrandModelList : List<KeyValuePair<int, string>>
    {
        private int brandId;
        private string brandName;
        /// <summary>
        /// Copies each pair in order and keeps duplicates; a null modelNames throws when the loop
        /// enumerates it.
        /// </summary>
        public HandsetBrandModelList(int brandId, string brandName, List<KeyValuePair<int, string>> modelNames)
        {
            this.brandId = brandId;
            this.brandName = brandName;
            foreach (KeyValuePair<int, string> model in modelNames)
            {
                this.Add(model);
            }
        }

        public int BrandID
        {
            get { return brandId; }
        }

        public string BrandName
        {
            get { return brandName; }
        }
    }
}
