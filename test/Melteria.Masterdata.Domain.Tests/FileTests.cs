/*
 * Exercises the file manager through create, read back, filtered query, partial update and delete.
 * The Create helper builds the entity with FileEntity.Create, passes it to the manager and unwraps
 * the result value, so a failed create would throw there instead of reaching the assertions.
 * Writes go through the Manager property, while reads that check stored state go through
 * GetInNewScope. The filter test pins the matching rules of CreateFilteredQuery: trimming,
 * case-insensitive partial matching, a blank value treated as no filter, and inclusive date
 * bounds.
 */
using Melteria.Masterdata.Args.Files;
using Melteria.Masterdata.Files;
using Volo.Abp.Domain.Entities;
using Xunit;

namespace Melteria.Masterdata.Tests;

public class FileTests : MasterdataTestBase
{
    private IFileManager Manager => GetRequiredService<IFileManager>();

    /// <summary>
    /// Description defaults to null, so a file created without it stores no description.
    /// </summary>
    private async Task<FileEntity> Create(string code, string path, string name, string type, string? description = null)
        => (await Manager.CreateAsync(FileEntity.Create(new CreateFileArgs
        {
            Id = Guid.NewGuid(), Code = code, FilePath = path, OriginalName = name, ContentType = type, Description = description
        }))).Value;

    [Fact]
    public async Task Create_get_and_query_files()
    {
        var file = await Create("F1", "/docs/a.pdf", "a.pdf", "application/pdf", "Contract");

        var stored = (await GetInNewScope<IFileManager>().GetAsync(file.Id)).Value;
        Assert.Equal(("F1", "/docs/a.pdf", "a.pdf", "application/pdf", "Contract"),
            (stored.Code, stored.FilePath, stored.OriginalName, stored.ContentType, stored.Description));
        Assert.Single((await Manager.GetQueryableAsync()).Value);
    }

    [Fact]
    public async Task Filtered_query_trims_ignores_case_and_keeps_date_bounds_inclusive()
    {
        var pdf = await Create("F1", "/docs/a.pdf", "Report.pdf", "application/pdf", "Signed contract");
        var png = await Create("G2", "/img/b.png", "scan.png", "image/png");
        // The png is created second, so its creation time is at or after the pdf's; this timestamp
        // drives the date bounds below.
        var creation = (await GetInNewScope<IFileManager>().GetAsync(png.Id)).Value.CreationTime;

        async Task<Guid[]> Ids(FileCreateFilteredQueryArgs args) => (await Manager.CreateFilteredQuery(args)).Value.Select(f => f.Id).ToArray();

        // " PDF " is trimmed and compared without case, so it matches "application/pdf" but not
        // "image/png".
        Assert.Equal([pdf.Id], await Ids(new() { ContentType = " PDF " }));
        Assert.Equal([png.Id], await Ids(new() { FilePath = "/IMG" }));
        // The two filters combine: "report" and "f" each match the pdf, and neither matches the
        // png's "scan.png" or "G2".
        Assert.Equal([pdf.Id], await Ids(new() { OriginalName = "report", Code = "f" }));
        Assert.Equal([pdf.Id], await Ids(new() { Description = "CONTRACT" }));
        // From and To both equal the png's creation time and still return it, so both bounds are
        // inclusive; the pdf's different time keeps it out.
        Assert.Equal([png.Id], await Ids(new() { DatetimeFrom = creation, DatetimeTo = creation }));
        // One tick past the png's time excludes both files, since neither was created later.
        Assert.Empty(await Ids(new() { DatetimeFrom = creation.AddTicks(1) }));
        // A code of only a space is treated as no filter, so both files come back.
        Assert.Equal(2, (await Ids(new() { Code = " " })).Length);
    }

    [Fact]
    public async Task Update_patches_and_delete_of_a_missing_id_fails_411()
    {
        var file = await Create("F1", "/docs/a.pdf", "a.pdf", "application/pdf", "Contract");
        var missing = Guid.NewGuid();

        // Only FilePath and Description are set, and the read that follows shows that Code and
        // OriginalName keep their stored values.
        await Manager.UpdateAsync(file, new UpdateFileArgs { FilePath = "/docs/b.pdf", Description = "Renewed" });
        var stored = (await GetInNewScope<IFileManager>().GetAsync(file.Id)).Value;
        Assert.Equal(("F1", "/docs/b.pdf", "a.pdf", "Renewed"), (stored.Code, stored.FilePath, stored.OriginalName, stored.Description));

        Assert.True((await Manager.DeleteAsync(file.Id)).IsSuccess);
        // Deleting a missing id returns a failed result whose first error names the id, rather
        // than throwing.
        Assert.Equal($"File {missing} was not found", (await Manager.DeleteAsync(missing)).Errors[0].Message);
        // GetAsync, unlike DeleteAsync, throws EntityNotFoundException once the file is deleted.
        await Assert.ThrowsAsync<EntityNotFoundException>(() => GetInNewScope<IFileManager>().GetAsync(file.Id));
    }
}
