/*
 * Turns scans from the shared ScanMessenger into a Code value and events for one screen field.
 * Each listener subscribes in its constructor and handles scans only while active. When an
 * activation is broadcast, every listener becomes active exactly when the broadcast identifier
 * equals its own, so one activation switches the others off. Scans that fail the optional prefix
 * filter go to OnError, and accepted scans go through the virtual AddScan.
 */
using System;
using CommunityToolkit.Mvvm.ComponentModel;
using NORLALIO.Core.Messengers;
using NORLALIO.Core.Models;

namespace NORLALIO.Core.ViewModels;

public class BarcodeListner : ObservableObject
{
    /// <summary>
    /// A fresh Guid per instance lets the activation broadcast pick out this one listener.
    /// </summary>
    public string Identifier { get; set; } = Guid.NewGuid().ToString();
    protected List<string> _startingAis;
    public EventHandler<string>? OnError;
    public EventHandler<string>? InputValid;
    protected string _code = "";
    protected bool _active;
    public BarcodeListner(string startingAI, bool active = false)
    {
        _startingAis = new List<string>() { startingAI };
        _active = active;
        register();
    }

    public List<string> ApplicationIdentifiers
    {
        get { return _startingAis; }
    }

    public BarcodeListner(bool active = false)
    {
        _startingAis = new List<string>();
        _active = active;
        register();
    }

    public event EventHandler<string>? OnChange;

    public void SetInActive()
    {
        _active = false;
    }

    public bool IsActive
    {
        get { return _active; }
    }

    public bool HasStartingAI
    {
        get
        {
            return _startingAis.Any();
        }
    }

    /// <summary>
    /// This does not set _active directly; the flag turns on only when the barcodeActivated handler
    /// receives this Identifier.
    /// </summary>
    public void SetActive()
    {
        ScanMessenger.ToggleScan(Identifier);
    }

    protected void register()
    {
        ScanMessenger.Instance.ScanDataReceived += (r, scan) =>
        {
            if (!_active) return;
            // With no prefixes every scan passes. With prefixes 01 and 02, a scan 0312 is rejected
            // and OnError gets "0312 does not start with (01,02)".
            if (_startingAis.Any() && !_startingAis.Any(x => scan.Raw.StartsWith(x)))
            {
                OnError?.Invoke(this, (scan.Raw + " does not start with (" + string.Join(",",_startingAis) + ")"));
                return;
            }
            AddScan(scan);
        };
        
        ScanMessenger.Instance.barcodeActivated += (r, activated) =>
        {
            var result = Identifier.Equals(activated.Identifier);
            SetProperty(ref _active, result, nameof(IsActive));
        };
    }

    public virtual void Reset()
    {
        Code = string.Empty;
    }
    
    /// <summary>
    /// InputValid fires on every accepted scan, even a repeated one for which the Code setter skips
    /// OnChange.
    /// </summary>
    public virtual void AddScan(Scan scan)
    {
        Code = scan.Raw;
        InputValid?.Invoke(this, Code);
    }
    
    public virtual string Code
    {
        get
        {
            return _code;
        }
        set
        {
            // Assigning an unchanged value raises neither PropertyChanged nor OnChange.
            if (_code != value)
            {
                SetProperty(ref _code, value);
                OnChange?.Invoke(this, value);
                Console.WriteLine("Scanned: " + value);
            }
        }
    }
}
