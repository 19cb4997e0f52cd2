/*
 * Exposes a read-write list of strings named gpeReferences on implementers.
 */
using System.Collections.Generic;

public interface IGpeReferences {
	List<string> gpeReferences { get; set; }
}
