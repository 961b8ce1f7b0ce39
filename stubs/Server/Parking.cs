// Part of the server stand-in (see ServerApp.cs): the client's vehicles and parking sessions. A
// session costs its duration times its zone's hourly rate, paid from the wallet; a zone code the
// server doesn't know gets no price. Permits are issued for a plate and show for the client whose
// vehicle carries it.
using System;
using System.Collections.Generic;
using System.Linq;
using Cyvito.ApiModel.Client.Parking;
using Microsoft.AspNetCore.Builder;

namespace Cyvito.Server
{
    public partial class State
    {
        public List<ParkingZone> ParkingZones { get; } = new List<ParkingZone>();

        public List<ListVehTypeResponse> VehicleTypes { get; } = new List<ListVehTypeResponse>();

        public List<ListParkingPermitResponse> ParkingPermits { get; } = new List<ListParkingPermitResponse>();

        public ParkingZone Zone(string code) =>
            ParkingZones.FirstOrDefault(x => x.Code == code) ?? throw new ApiError(400, "ERR_PARK_CODE", "There is no parking zone " + code);

        public decimal ParkingPrice(ParkingZone zone, int minutes) =>
            minutes > 0 ? Math.Round(zone.Rate * minutes / 60, 2) : throw new ApiError(400, "ERR_BAD_PARAMS", "The duration must be above zero");

        /// <summary>
        /// The client's session that is still running.
        /// </summary>
        public ListParkingResponse Running(Account account, int prkId) =>
            account.Parkings.FirstOrDefault(x => x.PrkId == prkId && x.IsFinished == 0 && x.EndDate > DateTime.Now)
                ?? throw new ApiError(400, "ERR_BAD_PARAMS", "No such parking session is running");
    }

    public partial class Account
    {
        public List<ListVehicleResponse> Vehicles { get; } = new List<ListVehicleResponse>();

        /// <summary>
        /// Parking sessions, running or ended (Status 1 paid, 3 time up; IsFinished 1 when ended).
        /// </summary>
        public List<ListParkingResponse> Parkings { get; } = new List<ListParkingResponse>();
    }

    public class ParkingZone
    {
        public int Id { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }

        /// <summary>
        /// The price of an hour.
        /// </summary>
        public decimal Rate { get; set; }
    }

    public static class ParkingRoutes
    {
        public static void Map(WebApplication web, State s)
        {
            web.MapGet("/api/v3/service/ListVehType", ServerApp.Reply(s, c =>
            {
                s.Client(c.Token);
                return s.VehicleTypes;
            }));
            web.MapGet("/api/v3/service/ListVehicle", ServerApp.Reply(s, c => s.Client(c.Token).Vehicles));
            web.MapPost("/api/v3/service/AddVehicle", ServerApp.Reply(s, c =>
            {
                var account = s.Client(c.Token);
                var request = c.Body<AddVehicleRequest>();
                var type = s.VehicleTypes.FirstOrDefault(x => x.VehType == request.VehType) ?? throw new ApiError(400, "ERR_BAD_PARAMS", "No such vehicle type");
                var plate = request.RegNum?.Trim().ToUpperInvariant();
                if (string.IsNullOrEmpty(plate) || account.Vehicles.Any(x => x.RegNum == plate))
                    throw new ApiError(400, "ERR_BAD_PARAMS", "A new registration number is required");
                account.Vehicles.Add(new ListVehicleResponse { VehId = s.NewId(), VehType = type.VehType, VehTypeName = type.VehTypeName, RegNum = plate });
                return new AddVehicleResponse { VehType = type.VehType, RegNum = plate };
            }));
            web.MapDelete("/api/v3/service/RemoveVehicle", ServerApp.Reply(s, c =>
            {
                var account = s.Client(c.Token);
                account.Vehicles.Remove(Vehicle(account, c.Int("vehId")));
                return null;
            }));

            web.MapGet("/api/v3/service/GetParkingPrice", ServerApp.Reply(s, c =>
            {
                Vehicle(s.Client(c.Token), c.Int("vehId"));
                return new GetParkingPriceResponse { Price = s.ParkingPrice(s.Zone(c.Query("parkCode")), c.Int("duration")) };
            }));
            web.MapPost("/api/v3/service/AddParking", ServerApp.Reply(s, c =>
            {
                var account = s.Client(c.Token);
                var request = c.Body<AddParkingRequest>();
                var vehicle = Vehicle(account, request.VehId);
                var zone = s.Zone(request.ParkCode);
                var price = s.ParkingPrice(zone, request.Duration);
                if (account.Parkings.Any(x => x.VehId == vehicle.VehId && x.IsFinished == 0 && x.EndDate > DateTime.Now))
                    throw new ApiError(400, "ERR_BAD_PARAMS", "This vehicle is already parked");
                s.Charge(account, price);
                s.Record(account, 1, $"Parking {vehicle.RegNum} in zone {zone.Code}, {request.Duration} min", price);
                var now = DateTime.Now;
                var parking = new ListParkingResponse
                {
                    PrkId = s.NewId(), StartDate = now, EndDate = now.AddMinutes(request.Duration), Status = 1, VehId = vehicle.VehId,
                    VehTypeName = vehicle.VehTypeName, RegNum = vehicle.RegNum, ParId = zone.Id, ParkCode = zone.Code, PrzId = zone.Id, PrzName = zone.Name
                };
                account.Parkings.Add(parking);
                return new AddParkingResponse { PrkId = parking.PrkId };
            }));
            web.MapGet("/api/v3/service/GetParkingProlongPrice", ServerApp.Reply(s, c =>
            {
                var parking = s.Running(s.Client(c.Token), c.Int("prkId"));
                return new GetParkingPriceResponse { Price = s.ParkingPrice(s.Zone(parking.ParkCode), c.Int("duration")) };
            }));
            web.MapPost("/api/v3/service/SetParkingProlong", ServerApp.Reply(s, c =>
            {
                var account = s.Client(c.Token);
                var request = c.Body<SetParkingProlongRequest>();
                var parking = s.Running(account, request.PrkId);
                var price = s.ParkingPrice(s.Zone(parking.ParkCode), request.Duration);
                s.Charge(account, price);
                s.Record(account, 1, $"Parking {parking.RegNum} in zone {parking.ParkCode} prolonged, {request.Duration} min", price);
                parking.EndDate = parking.EndDate.AddMinutes(request.Duration);
                return null;
            }));
            web.MapPost("/api/v3/service/SetParkingClose", ServerApp.Reply(s, c =>
            {
                var parking = s.Running(s.Client(c.Token), c.Body<SetParkingCloseRequest>().PrkId);
                parking.IsFinished = 1;
                parking.EndDate = DateTime.Now;
                return null;
            }));
            web.MapGet("/api/v3/service/ListParking", ServerApp.Reply(s, c =>
            {
                var now = DateTime.Now;
                var parkings = s.Client(c.Token).Parkings;
                foreach (var parking in parkings.Where(x => x.IsFinished == 0))
                {
                    parking.SecLeft = (int)Math.Max(0, (parking.EndDate - now).TotalSeconds);
                    parking.Status = parking.SecLeft > 0 ? 1 : 3;
                }
                return parkings.OrderByDescending(x => x.StartDate).ToList();
            }));
            web.MapGet("/api/v3/service/ListParkingPermit", ServerApp.Reply(s, c =>
            {
                var vehicles = s.Client(c.Token).Vehicles;
                return s.ParkingPermits.Where(x => vehicles.Any(v => v.RegNum == x.RegNum)).Select(x =>
                {
                    var permit = State.Copy(x);
                    permit.VehId = vehicles.First(v => v.RegNum == x.RegNum).VehId;
                    return permit;
                }).ToList();
            }));
        }

        private static ListVehicleResponse Vehicle(Account account, int vehId) =>
            account.Vehicles.FirstOrDefault(x => x.VehId == vehId) ?? throw new ApiError(400, "ERR_BAD_PARAMS", "No such vehicle");
    }
}
