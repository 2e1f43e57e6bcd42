/*
 * Observable pair of an application identifier and a code, both starting empty. Each setter raises
 * a change notification through SetProperty when the value changes.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace NORLALIO.Core.Models;

public partial class ScanWithIdentifier : ObservableObject
{
    private string applicationIdentifier = "";
    public string ApplicationIdentifier { get => applicationIdentifier; set { SetProperty(ref applicationIdentifier, value); } }

    private string _code = "";
    public string Code { get => _code; set { SetProperty(ref _code, value); } }
}
