/*
 * Holds error strings in five category lists, appended through AddUniqueList. Each list is created
 * on its first write, so a serialized log can carry null for categories never used. AddError
 * routes one message by its ErrorLog value. Add merges another log by sending each of its messages
 * through AddError.
 */
using System;
using System.Collections.Generic;
using Magic.Helpers;

[Serializable]
public class ErrorDataLog
{
    /// <summary>
    /// Any of these lists may be null until AddError first writes its category; readers must allow
    /// for that.
    /// </summary>
    public List<string> fxErrors;
    public List<string> bundleErrors;
    public List<string> soundErrors;
    public List<string> animErrors;
    public List<string> otherErrors;


    /// <summary>
    /// Picks the list for logType, creating it if null, then appends the error. Every handled case
    /// returns right away.
    /// </summary>
    public void AddError(ErrorLog logType, string error)
    {
        switch (logType)
        {
            case ErrorLog.Fx:
                if (fxErrors == null)
                {
                    fxErrors = new List<string>();
                }
                fxErrors.AddUniqueList(error);
                return;
            case ErrorLog.Bundle:
                if (bundleErrors == null)
                {
                    bundleErrors = new List<string>();
                }
                bundleErrors.AddUniqueList(error);
                return;
            case ErrorLog.Sound:
                if (soundErrors == null)
                {
                    soundErrors = new List<string>();
                }
                soundErrors.AddUniqueList(error);
                return;
            case ErrorLog.Anim:
                if (animErrors == null)
                {
                    animErrors = new List<string>();
                }
                animErrors.AddUniqueList(error);
                return;
            case ErrorLog.Other:
                if (otherErrors == null)
                {
                    otherErrors = new List<string>();
                }
                otherErrors.AddUniqueList(error);
                return;
            // An ErrorLog value outside the five handled cases throws ArgumentOutOfRangeException,
            // and nothing is stored.
            default:
                throw new ArgumentOutOfRangeException(nameof(logType), logType, null);
        }
    }


    /// <summary>
    /// Each list the other log has goes through AddError, which creates a list missing here; a list
    /// the other log lacks is skipped.
    /// </summary>
    public void Add(ErrorDataLog errorDataLog)
    {
        // Categories are merged in a fixed order, anim, bundle, fx, sound, other, each into the
        // matching list here.
        foreach (var error in errorDataLog.animErrors ?? new List<string>())
        {
            AddError(ErrorLog.Anim, error);
        }
        
        foreach (var error in errorDataLog.bundleErrors ?? new List<string>())
        {
            AddError(ErrorLog.Bundle, error);
        }
        
        foreach (var error in errorDataLog.fxErrors ?? new List<string>())
        {
            AddError(ErrorLog.Fx, error);
        }
        
        foreach (var error in errorDataLog.soundErrors ?? new List<string>())
        {
            AddError(ErrorLog.Sound, error);
        }
        
        foreach (var error in errorDataLog.otherErrors ?? new List<string>())
        {
            AddError(ErrorLog.Other, error);
        }
    }
}
