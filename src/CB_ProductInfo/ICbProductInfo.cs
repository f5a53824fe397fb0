using System.Collections.Generic;

namespace CB_ProductInfo
{
    /// <summary>
    /// Product information that a connector gives to the support tools.
    /// </summary>
    public interface ICbProductInfo
    {
        IDictionary<string, string[]> ProductInfos(IDictionary<string, string[]> parameters);
    }
}
