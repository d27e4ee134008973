/*
 * DTOs for the news endpoint's JSON, whose field and property names match the reply's lowercase
 * keys. Url builds the item's page address from its code.
 */
using System;

namespace selbevia.hub.Lib.Dto
{
    public class NewsSummariesResponseDto
    {
        public NewsSummaryDto[] news;
        public int offset;
    }
    public class NewsSummaryDto
    {
        public string code { get; set; }
        public string title { get; set; }
        public string previewPicture { get; set; }
        public string previewText { get; set; }
        public DateTime date { get; set; }
        public string Url => $"https://portal.example/n/skillvalley/{code}/";
    }
}
