/*
 * Keeps an in-memory, newest-first log of at most 1000 entries and echoes each entry to the
 * console. Every LogInfo overload and LogError appends a LoggingData, writes one or two console
 * lines, then calls updateNumberOfRecords, which sorts by Time descending and keeps only the
 * newest MaxRecords. LoggingData stamps its own Time when it is created and provides display
 * helpers: a formatted time string, a background colour for each type, and flags that tell whether
 * Url, Id or ErrMessage hold text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace GarreRex.API.Services;
public class LoggingRepository
{
    /// <summary>
    /// After each append this field is replaced by a new trimmed list, so any reference to the old
    /// list stops seeing new entries.
    /// </summary>
    private List<LoggingData> _loggingData = new List<LoggingData>();

    private const int MaxRecords = 1000;

    public List<LoggingData> Data
    {
        get
        {
            // Returns a fresh sorted copy, so changes to the returned list never reach the stored
            // log.
            return _loggingData.OrderByDescending(d => d.Time).Take(MaxRecords).ToList();
        }
    }

    private void updateNumberOfRecords()
    {
        // Sorting before Take decides which entries survive: with 1001 entries, the one with the
        // oldest Time is dropped and the 1000 newest remain.
        _loggingData = _loggingData.OrderByDescending(d => d.Time).Take(MaxRecords).ToList();
    }

    public void LogInfo(string message, LoggingDataType type = LoggingDataType.Info)
    {
        _loggingData.Add(new LoggingData() { Message = message, Type = type });
        Console.WriteLine($"Log> [{DateTime.Now}] {message}");
        updateNumberOfRecords();
    }

    public void LogInfo(string message, string errMessage = "", LoggingDataType type = LoggingDataType.Info)
    {
        _loggingData.Add(new LoggingData() { Message = message, ErrMessage = errMessage, Type = type });
        Console.WriteLine($"Log> [{DateTime.Now}] {message}");
        // The error text is written as a second console line even when it is empty.
        Console.WriteLine($"Log> [{DateTime.Now}] {errMessage}");
        updateNumberOfRecords();
    }

    public void LogInfo(string message, string url = "", string id = "", string errMessage = "", LoggingDataType type = LoggingDataType.Info)
    {
        _loggingData.Add(new LoggingData() { Message = message, Url = url, Id = id, ErrMessage = errMessage, Type = type });
        // The console shows the message, then the id and url; errMessage is stored but not
        // printed.
        Console.WriteLine($"Log> [{DateTime.Now}]: {message}");
        Console.WriteLine($"Log> for {id} [{DateTime.Now}]: {url} ");
        updateNumberOfRecords();
    }

    public void LogInfo(string message)
    {
        _loggingData.Add(new LoggingData() { Message = message });
        Console.WriteLine($"Log> [{DateTime.Now}] {message}");
        updateNumberOfRecords();
    }

    public void LogError(string err, Exception exception)
    {
        // With a null exception nothing is recorded or printed, not even err.
        if (exception == null)
        {
            return;
        }

        _loggingData.Add(new LoggingData() { ErrMessage = exception.Message, Message = err, Type = LoggingDataType.Error });
        Console.WriteLine($"Log Error> [{DateTime.Now}] {err} ({exception.Message})");
        updateNumberOfRecords();
    }
}

public class LoggingData
{
    /// <summary>
    /// Set when the entry is constructed; the repository sorts and trims by this value.
    /// </summary>
    public DateTime Time { get; set; } = DateTime.Now;

    public LoggingDataType Type { get; set; } = LoggingDataType.Info;

    public string Message { get; set; }

    public string Url { get; set; }
    public string Id { get; set; }
    public string ErrMessage { get; set; }

    public string TimeString { get { return Time.ToString("yyyy-MM-dd HH:mm:ss"); } }

    public override string ToString()
    {
        return TimeString + "-" + Message;
    }

    /// <summary>
    /// In the #AARRGGBB strings the leading byte is alpha, so each known type gets a translucent
    /// tint; any other type gets opaque white.
    /// </summary>
    public Color BackgroundColor
    {
        get
        {
            Color color;
            switch (Type)
            {
                case LoggingDataType.Info:
                    color = Color.FromArgb("#2047E55F"); break;
                case LoggingDataType.Warning:
                    color = Color.FromArgb("#20E6D080"); break;
                case LoggingDataType.Error:
                    color = Color.FromArgb("#20E63930"); break;
                default:
                    color = Colors.White; break;
            }

            return color;
        }
    }

    /// <summary>
    /// Null and empty count alike, so the empty-string defaults of the LogInfo overloads show as
    /// unavailable.
    /// </summary>
    public bool IsUrlAvailable => !string.IsNullOrEmpty(Url);
    public bool IsIdAvailable => !string.IsNullOrEmpty(Id);
    public bool IsErrMessageAvailable => !string.IsNullOrEmpty(ErrMessage);
}
