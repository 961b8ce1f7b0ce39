/*
 * Enum numbered from 1 with no zero member, so default(ServiceType) is unnamed.
 */
namespace Cyvito.ApiModel.Client
{
    public enum ServiceType
    {
        Transport = 1,
        CulturalInstitution = 2,
    }
}
