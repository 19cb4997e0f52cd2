/*
 * Attribute that tags a field with an ImportantFieldSettings value, readable through Settings,
 * with None as the default.
 */
using System;

public class ImportantField : Attribute
{
    public ImportantFieldSettings Settings
    {
        get;
    }

    public ImportantField(ImportantFieldSettings settings = ImportantFieldSettings.None)
    {
        Settings = settings;
    }
}
