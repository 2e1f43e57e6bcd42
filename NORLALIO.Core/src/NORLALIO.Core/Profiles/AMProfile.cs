/*
 * Registers two-way AutoMapper maps (ReverseMap) between API models and view models. Properties
 * with matching names copy across, and view-only fields such as Delivered or Counted keep their
 * defaults when mapping from the API side.
 */
using AutoMapper;
using NORLALIO.Api.Models;
using NORLALIO.Core.ViewModels;

namespace NORLALIO.Core.Profiles;
public class AMProfile : Profile
{
    public AMProfile()
    {
        CreateMap<HandleWarehouseReceiptLineViewModel, ApiWarehouseReceiptLine>().ReverseMap();
        CreateMap<HandleWhsePutawaySubformViewModel, ApiWhsePutawaySubformCombined>().ReverseMap();
        CreateMap<WarehousePickedLineViewModel, ApiWhsePickSubformCombined>().ReverseMap();
        CreateMap<ApiPhysInventory, InventoryLineViewModel>().ReverseMap();
    }
}
