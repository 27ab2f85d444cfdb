/*
 * Checks the airport, level, flight and luggage data that SaveManager holds after BootMenu, read
 * through GlobalManager.GetSavemanager. Each test boots first. The third one stores PlayerPrefs
 * keys before booting, to show that saved progress is merged into the loaded data.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The level data as the menu's boot reads it from Resources.</summary>
public class DataTests : GameTest
{
	[Fact]
	public void The_six_airports_come_sorted_by_id_with_their_names_and_levels()
	{
		BootMenu();
		SaveManager save = GlobalManager.GetSavemanager;
		Assert.Equal(6, save.GetAirportCount());
		Assert.Equal(new[] { "Sylt", "Savonlinna", "Princess Juliana", "Phi Phi Island", "Maastricht Aachen", "Cologne Bonn" },
			Enumerable.Range(0, 6).Select(i => save.GetAirport(i).name));
		// Sylt, the first airport, has three levels and each of the others has one.
		Assert.Equal(new[] { 3, 1, 1, 1, 1, 1 }, Enumerable.Range(0, 6).Select(i => save.GetLevelCount(i)));
		// The sixth airport, Cologne Bonn, is the special one and is not available until its
		// airport_5 key is set, as the third test shows.
		Assert.Equal(new[] { true, true, true, true, true, false }, Enumerable.Range(0, 6).Select(i => save.GetAirport(i).available));
		Assert.True(save.GetAirport(5).special);
	}

	[Fact]
	public void A_levels_flights_come_sorted_by_name_with_the_passengers_the_file_gives()
	{
		BootMenu();
		SaveManager save = GlobalManager.GetSavemanager;
		// GetLevelPassengerCount and GetLevelFlightCount take no arguments, so the current airport
		// and level are set first to point them at airport 0, level 1.
		save.CurrentAirport = 0;
		save.CurrentLevel = 1;
		List<SaveManager.LVLFlight> flights = save.GetAllFlights(0, 1);
		Assert.Equal(new[] { "flight_1", "flight_2" }, flights.Select(f => f.name));
		Assert.Equal("Munich", flights[0].departure);
		Assert.Equal(1, flights[0].passengers[Player.PlayerType.GRANNY]);
		Assert.Equal(2, flights[0].passengers[Player.PlayerType.HOLIDAY]);
		Assert.Equal(2, flights[1].passengers[Player.PlayerType.COMMUTER]);
		// The level's flights carry 6 passengers in all.
		Assert.Equal(6, save.GetLevelPassengerCount());
		Assert.Equal(2, save.GetLevelFlightCount());
	}

	[Fact]
	public void A_finished_level_and_an_available_airport_stay_so_after_a_new_start()
	{
		PlayerPrefs.SetInt("level_0_2", 1);
		PlayerPrefs.SetInt("airport_5", 1);
		BootMenu();
		SaveManager save = GlobalManager.GetSavemanager;
		Assert.True(save.GetLevel(0, 2).finished);
		Assert.False(save.GetLevel(0, 1).finished);
		Assert.True(save.GetAirport(5).available);
	}

	[Fact]
	public void The_settings_say_which_bags_a_passenger_type_carries()
	{
		BootMenu();
		SaveManager save = GlobalManager.GetSavemanager;
		Assert.Contains(Luggage.LuggageType.CORAL, save.GetLuggageForPassengerType(Player.PlayerType.DIVER));
		Assert.True(save.CanLuggageBeCarriedByPlayerType(Player.PlayerType.HIGH_SOCIETY, Luggage.LuggageType.BOTTLE));
		Assert.False(save.CanLuggageBeCarriedByPlayerType(Player.PlayerType.GRANNY, Luggage.LuggageType.BOTTLE));
		// A passenger of type NONE gets an empty list, not null, and can carry no bag.
		Assert.Empty(save.GetLuggageForPassengerType(Player.PlayerType.NONE));
		Assert.False(save.CanLuggageBeCarriedByPlayerType(Player.PlayerType.NONE, Luggage.LuggageType.SPORTBAG));
	}
}
