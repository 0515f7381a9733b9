/*
 * Starts the menu scene and checks how the stadium is dressed: which banner texture each board
 * shows, and how a changed, missing or empty banner list file is picked up once the reload
 * interval has passed. It also checks that the generated crowd sits on distinct seats outside the
 * pitch with mixed materials. Shown reads the texture name from a board's Plane under one side of
 * the BannerController. BannerFile writes a temporary list file in which only the top side is
 * filled.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class StadiumTests {
	static string Shown(string side, int board) {
		// Returns null when the board's material has no texture, as the second right-hand board is
		// expected to.
		Texture texture = Object.FindObjectOfType<BannerController>().transform.FindChild(side).GetChild(board).FindChild("Plane").renderer.sharedMaterial.mainTexture;
		return texture == null ? null : texture.name;
	}

	static string BannerFile(string top) {
		string path = Path.Combine(Path.GetTempPath(), "banners-" + System.Guid.NewGuid() + ".xml");
		File.WriteAllText(path, "<BannerInfo><top>" + top + "</top><bottom /><left /><right /></BannerInfo>");
		return path;
	}

	[Fact]
	public void BoardsShowTheListedBannersAndPickUpAChangedList() {
		Play.Menu();
		Assert.Equal("ad-wide.png", Shown("Top", 0));
		Assert.Equal("ad-short.png", Shown("Top", 1));
		Assert.Equal("ad-short.png", Shown("Bottom", 0));
		Assert.Equal("ad-square.png", Shown("Right", 0));
		Assert.Null(Shown("Right", 1));

		BannerController banners = Object.FindObjectOfType<BannerController>();
		banners.bannerXmlLocation = BannerFile("<string>Banners/ad-square.png</string>");
		// After 20 seconds the old banner is still up, so changing the location alone does not
		// reload the list.
		Play.Do("wait 20");
		Assert.Equal("ad-wide.png", Shown("Top", 0));
		// Once a full seconsBetweenLoads has passed, the new list takes effect.
		Play.Do("wait " + banners.seconsBetweenLoads);
		Assert.Equal("ad-square.png", Shown("Top", 0));
		// The second top board keeps ad-short.png even though the new list names only one top
		// banner.
		Assert.Equal("ad-short.png", Shown("Top", 1));
		Play.NoErrors();
	}

	[Fact]
	public void MissingOrEmptyListLeavesTheBoardsAndLoadsAgainLater() {
		Play.Menu();
		BannerController banners = Object.FindObjectOfType<BannerController>();
		banners.bannerXmlLocation = Path.Combine(Path.GetTempPath(), "no-such-banners.xml");
		Play.Do("wait " + banners.seconsBetweenLoads);
		// GetTempFileName creates a zero-length file, so this covers the empty-list case after the
		// missing-file case.
		string empty = Path.GetTempFileName();
		banners.bannerXmlLocation = empty;
		Play.Do("wait " + banners.seconsBetweenLoads);
		// Neither failed load replaced the banner on the board.
		Assert.Equal("ad-wide.png", Shown("Top", 0));
		banners.bannerXmlLocation = BannerFile("<string>Banners/ad-square.png</string>");
		Play.Do("wait " + banners.seconsBetweenLoads);
		Assert.Equal("ad-square.png", Shown("Top", 0));
		Play.NoErrors();
	}

	[Fact]
	public void CrowdIsSeatedOnGeneratedSeats() {
		Play.Menu();
		AudienceController audience = Object.FindObjectOfType<AudienceController>();
		List<MeshRenderer> crowd = Object.FindObjectsOfType<MeshRenderer>().FindAll(r => r.transform.parent != null && r.transform.parent.name == "Spectator(Clone)");
		Assert.Equal(audience.numberOfSpectators, crowd.Count);
		Assert.Equal(crowd.Count, crowd.Select(r => r.transform.position).Distinct().Count());
		// Every spectator must sit beyond 55 on x or beyond 35 on z, that is, outside that central
		// rectangle.
		Assert.All(crowd, r => Assert.True(Mathf.Abs(r.transform.position.x) > 55 || Mathf.Abs(r.transform.position.z) > 35));
		Assert.All(crowd, r => Assert.Contains(r.sharedMaterial, audience.spectatorMaterials));
		// More than one distinct material shows that the crowd draws on several of the
		// spectatorMaterials.
		Assert.True(crowd.Select(r => r.sharedMaterial).Distinct().Count() > 1);
	}
}
