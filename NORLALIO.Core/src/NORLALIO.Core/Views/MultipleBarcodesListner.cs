/*
 * Collects one scan per prefix into the Scans slots and raises InputValid only when all slots are
 * filled. Code joins the slot values with "##", the separator NorlalioBarcode splits on.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using NORLALIO.Core.Messengers;
using NORLALIO.Core.Models;

namespace NORLALIO.Core.ViewModels;

public class MultipleBarcodesListner : BarcodeListner
{
    /// <summary>
    /// The base constructor registers the handlers with no prefixes. The given list then becomes
    /// the filter, and each prefix gets an empty slot.
    /// </summary>
    public MultipleBarcodesListner(List<string> startingAI, bool active = false) : base(false)
    {
        _active = active;
        _startingAis = startingAI;
        Scans = new ObservableCollection<ScanWithIdentifier>();
        startingAI.ForEach((s) => { Scans.Add( new ScanWithIdentifier(){ ApplicationIdentifier = s }); });
    }

    public override string Code
    {
        get
        {
            // With prefixes A and B and scans A1 and B2, Code is A1##B2.
            return string.Join("##", Scans.Select(x => x.Code));
        }
    }

    public ObservableCollection<ScanWithIdentifier> Scans { get; set; }

    public override void AddScan(Scan scan)
    {
        // The first slot whose prefix matches the scan wins, so list order matters when prefixes
        // overlap. With no prefixes, no slot is found and Wrong barcode is reported.
        var found = Scans.FirstOrDefault(x => scan.Raw.StartsWith(x.ApplicationIdentifier));

        if (found == null)
        {
            OnError?.Invoke(this, "Wrong barcode");
            return;
        }
        found.Code = scan.Raw;
        if (HasStartingAI)
        {
            if (Scans.All(x => !string.IsNullOrWhiteSpace(x.Code)))
            {
                InputValid?.Invoke(this, Code);
            }
        }
    }

    public override void Reset()
    {
        foreach (var scan in Scans)
            scan.Code = "";
        base.Reset();
    }
}
