/*
 * Contract for objects that take a list of Flag values to set.
 */
using System.Collections.Generic;

public interface IFlagable{
    void SetThisFlags(List<Flag> flags);
}
