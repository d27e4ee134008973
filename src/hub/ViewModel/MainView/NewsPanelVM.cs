/*
 * On construction, loads the news list, then the first news item and its preview image, into bound
 * properties.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;
using selbevia.hub.Api;
using selbevia.hub.Api.Implementation;
using selbevia.hub.Lib;
using selbevia.hub.Lib.Dto;
using selbevia.hub.Lib.Extentions;

namespace selbevia.hub.ViewModel.MainView
{
    public class NewsPanelVM : BaseViewModel
    {
        public ObservableCollection<NewsSummaryDto> News { get => Getter<ObservableCollection<NewsSummaryDto>>(); set => Setter(value); }
        public NewsSummaryDto MainNews { get => Getter<NewsSummaryDto>(); set => Setter(value); }
        public BitmapImage ImageMainNews { get => Getter<BitmapImage>(); set => Setter(value); }
        public NewsPanelVM()
        {
            // A constructor cannot await, so loading runs in the background and the properties
            // fill in when it finishes.
            Init().Forget();
        }
        /// <summary>
        /// The steps run in order, and any failure is silently swallowed. The news list already
        /// assigned stays visible even if the main item or its image fails.
        /// </summary>
        private async Task Init()
        {
            try
            {
                var result = await Api.Api.GetNews().Request();
                News = result.news.ToObservableCollection();

                result = await Api.Api.GetFirstNews().Request();
                MainNews = result.news.FirstOrDefault();
                // If no first news item exists, MainNews is null. The exception this raises is
                // caught and no image is shown.
                ImageMainNews = await new ServerRequestImageWithCache(MainNews.previewPicture).Request();
            }
            catch (Exception)
            {
            }
        }
    }
}
