// Stand-in for the portal's backend API server, written from the client's callers.
// It keeps the data of seed.json in memory, changes it on every write while it runs, signs its own
// HS256 tokens, and serves the built Blazor client. It has no mail server: a link it would mail is
// written to its console log.
using PortalApi;

var builder = WebApplication.CreateBuilder(args);
builder.WebHost.UseStaticWebAssets();
builder.Services.AddSingleton(services => Store.Load(Path.Combine(AppContext.BaseDirectory, builder.Configuration["SeedFile"])));
builder.Services.AddSingleton<Tokens>();

var app = builder.Build();
app.UseBlazorFrameworkFiles();
app.UseStaticFiles();

var api = app.MapGroup("api");
AuthEndpoints.Map(api.MapGroup("v1/Login"));
ChannelEndpoints.Map(api);
WorkspaceEndpoints.Map(api);
AccountEndpoints.Map(api);
FirmEndpoints.Map(api);
OrganizationEndpoints.Map(api);
DocumentEndpoints.Map(api);
WorkflowEndpoints.Map(api);
WorkflowMeasures.Map(api);
BatchEndpoints.Map(api);
AdminEndpoints.Map(api);
ChannelConfigurationEndpoints.Map(api);
ApplicationConfigurationEndpoints.Map(api);
DashboardEndpoints.Map(api);
SubmittalEndpoints.Map(api);
SubmittalAdminEndpoints.Map(api);
FileUploadEndpoints.Map(api);

app.MapFallbackToFile("index.html");
app.Run();

public partial class Program { }
