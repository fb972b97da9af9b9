/*
 * Round-trips workflow and mapping objects through ApiClient.JsonSettings, serialized the way
 * ApiClient sends arguments. The tests pass only if those settings keep the runtime subtypes of
 * list items declared as base types, including nested ones. They also check that a list held in an
 * object-typed property comes back as that concrete list type.
 */
using Newtonsoft.Json;
using Xunit;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Api;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Workflow;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Tests
{
    public class ApiClientSerializationTests
    {
        [Fact]
        public void WorkflowStepsAndFormComponentsKeepTheirSubtypes()
        {
            // The step list mixes three step subtypes, and the form nests a group that holds a
            // string input beside a boolean input. This lets the test check subtypes at two
            // depths.
            var process = new WorkflowProcessDto
            {
                Id = "p1",
                DisplayTitle = "Lighting retrofit",
                ProcessSteps = new List<ProcessStepDto>
                {
                    new FormStepDto
                    {
                        Id = "s1",
                        ExecutionOrder = 1,
                        Form = new FormDto
                        {
                            Title = "Site",
                            Components = new List<FormComponentDto>
                            {
                                new GroupFormComponentDto
                                {
                                    Name = "Address",
                                    Components = new List<FormComponentDto>
                                    {
                                        new StringInputFormComponentDto { Name = "Street", Required = true, DefaultValue = "Main St" }
                                    }
                                },
                                new BooleanInputFormComponentDto { Name = "Owner occupied" }
                            }
                        }
                    },
                    new DocumentChecklistStepDto { Id = "s2", ExecutionOrder = 2 },
                    new MeasureBuilderStepDto { Id = "s3", ExecutionOrder = 3 }
                }
            };

            // The way ApiClient sends an argument: inside an object of named arguments.
            var json = JsonConvert.SerializeObject(new { process }, ApiClient.JsonSettings);
            // The named property is read back with a serializer built from the same settings,
            // mirroring how the argument arrives inside the wrapper object.
            var back = Newtonsoft.Json.Linq.JObject.Parse(json)["process"].ToObject<WorkflowProcessDto>(JsonSerializer.Create(ApiClient.JsonSettings));

            Assert.Equal("Lighting retrofit", back.DisplayTitle);
            var form = Assert.IsType<FormStepDto>(back.ProcessSteps[0]);
            Assert.IsType<DocumentChecklistStepDto>(back.ProcessSteps[1]);
            // ExecutionOrder is checked on the last step to show that its own values survive along
            // with its type.
            Assert.Equal(3, Assert.IsType<MeasureBuilderStepDto>(back.ProcessSteps[2]).ExecutionOrder);
            var group = Assert.IsType<GroupFormComponentDto>(form.Form.Components[0]);
            // Assert.Single fails if the group comes back with more or fewer children than the one
            // string input.
            var street = Assert.IsType<StringInputFormComponentDto>(Assert.Single(group.Components));
            Assert.True(street.Required);
            Assert.Equal("Main St", street.DefaultValue);
            Assert.IsType<BooleanInputFormComponentDto>(form.Form.Components[1]);
        }

        [Fact]
        public void AllowedListInAnObjectValueIsReadBackAsThatList()
        {
            // The number is given as a long because Newtonsoft reads a JSON integer into an object
            // slot as Int64. A boxed int 40 would not equal the boxed long that comes back.
            var mapping = new ManagedValueMappingDto { Value = new List<KeyValuePair<string, object>> { new("Watts", 40L) } };

            var json = JsonConvert.SerializeObject(new { mapping }, ApiClient.JsonSettings);
            var back = Newtonsoft.Json.Linq.JObject.Parse(json)["mapping"].ToObject<ManagedValueMappingDto>(JsonSerializer.Create(ApiClient.JsonSettings));

            // KeyValuePair compares by value, so the pair matches when the key is "Watts" and the
            // boxed long equals 40.
            Assert.Equal(new("Watts", 40L), Assert.Single(Assert.IsType<List<KeyValuePair<string, object>>>(back.Value)));
        }
    }
}
