/*
 * Lazily resolves the app's IMapper from the current main page's MAUI service container and keeps
 * it in a static field for later reads.
 */
using AutoMapper;
using NORLALIO.Api.Models;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Controls;

namespace NORLALIO.Core.Caches
{
    public class CoreApp
    {

        private static IMapper? mapper;
        public static IMapper Mapper
        {
            get
            {
                // The lookup goes through MainPage, Handler and MauiContext, so the first read
                // must come after the main page has a handler.
                if (mapper == null)
                    mapper = Application.Current.MainPage.Handler.MauiContext.Services.GetService<IMapper>();

                return mapper;
            }
        }


    }
}
