/*
 * Empty class that gets all its behavior from SingletonMagic, keyed on itself.
 */
using Magic;

public class CaldaZoCoroutineHandler : SingletonMagic<CaldaZoCoroutineHandler>
{

}
