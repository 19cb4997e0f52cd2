/*
 * Contract for adding and removing Flag values, one at a time or as lists.
 */
using System.Collections.Generic;

public interface IGroupFlagable{
    void AddFlags(List<Flag> flags);
    void RemoveFlags(List<Flag> flags);
    void AddFlag(Flag flag);
    void RemoveFlag(Flag flag);
}
