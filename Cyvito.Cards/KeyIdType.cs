/*
 * Key identifier kinds with explicit, non-contiguous numeric values, so each number matters, not
 * the declaration order.
 */
namespace Cyvito.Cards
{
	// Тип ключа
	public enum KeyIdType
	{
		Cyvito = 1,
		Bank = 2,
		Trojka = 3,
		Strelka = 4,
		Podorojnik = 5,
		UidCard = 9,
		BarCode = 10,
        Calypso = 18,
		CapitalSocial = 19,
        Ivolga = 20,
        ZolotayaKorona = 110,
    }
}
