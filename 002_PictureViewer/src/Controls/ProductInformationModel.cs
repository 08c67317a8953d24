/*
 * Name and description of a product in one language, read from JSON under these exact property
 * names.
 */
using Newtonsoft.Json;

namespace PictureViewer.Controls
{
    public class ProductInformationModel
    {
        [JsonProperty("DisplayName")]
        public string DisplayName { get; set; }

        [JsonProperty("Description")]
        public string Description { get; set; }
    }
}
