// Example: one application's system parameters, created, listed, found, updated and deleted
// through the client against the service stand-in (start it first, as the README says).
using System;
using GALREVAN.Dictionary.Models;
using GALREVAN.Dictionary.SysParams.Client;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

// The same configuration is registered as IConfiguration and also handed to
// RegisterDictionaryClientComponents, so both see the settings read from appsettings.json in the
// output folder.
var configuration = new ConfigurationBuilder().SetBasePath(AppContext.BaseDirectory).AddJsonFile("appsettings.json").Build();
using var provider = new ServiceCollection()
    .AddSingleton<IConfiguration>(configuration)
    .RegisterDictionaryClientComponents(configuration)
    .BuildServiceProvider();
// The client is resolved from a scope, as the tests do, rather than from the root provider.
using var scope = provider.CreateScope();
var client = scope.ServiceProvider.GetRequiredService<ISysParamsServiceClient>();
var applicationId = Guid.NewGuid();

// Data! assumes the create succeeded; the returned Id values are what the update and delete below
// address.
var host = (await client.CreateSystemParameter(applicationId, new SysParamRequestModel { Category = "mail", Key = "host", Value = "smtp.example" })).Data!;
var port = (await client.CreateSystemParameter(applicationId, new SysParamRequestModel { Category = "mail", Key = "port", Value = "25" })).Data!;
Console.WriteLine($"created {host.Key}={host.Value} ({host.Id}) and {port.Key}={port.Value} ({port.Id})");

// Only the application id is given, so the client's default page is listed.
foreach (var item in (await client.GetSystemParameters(applicationId)).Data!)
{
    Console.WriteLine($"listed {item.Category}/{item.Key}={item.Value}");
}

var found = (await client.FindSystemParameterByKey(applicationId, "port")).Data!;
Console.WriteLine($"found by key: {found.Key}={found.Value}");

// The update addresses the parameter by the id that create returned and sends all three fields
// again, not only the changed value.
var updated = (await client.UpdateSystemParameter(applicationId, port.Id, new SysParamRequestModel { Category = "mail", Key = "port", Value = "587" })).Data!;
Console.WriteLine($"updated {updated.Key}={updated.Value}");

// Both ids go in one call; the answer lists the ids that were actually removed.
var deleted = await client.DeleteManySystemParameter(applicationId, new[] { host.Id, port.Id });
Console.WriteLine($"deleted {string.Join(", ", deleted.Ids!)}");
