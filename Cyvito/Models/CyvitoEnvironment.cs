namespace Cyvito.Models
{
    /// <summary>
    /// MPCLOUD also exists in CyvitoApplication, but the enums are distinct types and are not
    /// interchangeable.
    /// </summary>
    public enum CyvitoEnvironment
    {
        DEV,
        QA,
        PP,
        PROD,
        PP_LK,
        MPCLOUD,
        MPCLOUD_ABT,
        MPCLOUD_ABT_DEV,
        PROD_PL,
        PP_PL,
        TEST_PL,
        NOVGOROD
    }
}
