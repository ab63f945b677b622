using System.Collections;
using System.Linq;
using System.Reflection;
using Xunit;

public class DataTests
{
	[Fact]
	public void TheStartedGameHasEveryAssetTheCodeNames()
	{
		using (var game = new TestGame())
		{
			GameDataAssets assets = GameData.GetInstance().GetAssetsData();

			// Every level of GameDataLevel's table, and every level it unlocks.
			var levels = SceneContent.Get<IDictionary>(new GameDataLevel(), "m_levels");
			foreach (string id in levels.Keys)
			{
				LevelDef level = assets.GetLevelDef(id);
				Assert.True(level != null, id);
				Assert.Equal(id, level.name);
				foreach (string unlocked in level.GetUnlockLevels())
					Assert.True(levels.Contains(unlocked) && assets.GetLevelDef(unlocked) != null, id + " unlocks " + unlocked);
			}

			// Every skill and spell SkillSystem names, with the skills they require.
			foreach (FieldInfo field in typeof(SkillSystem).GetFields().Where(f => f.IsLiteral && f.Name.StartsWith("ID_")))
			{
				SkillDef skill = assets.GetSkillAssetByID((string)field.GetValue(null));
				Assert.True(skill != null, field.Name);
				foreach (SkillDef.SkillRequired required in skill.GetRequiredSkills())
					Assert.NotNull(assets.GetSkillAssetByID(required.ID));
			}
			Assert.IsType<SkillSpellDef>(assets.GetSkillAssetByID(SkillSystem.ID_SKILL_SPELL_TORNADO1));

			// Every bow Inventory names; a new profile gets the default bow as a real asset.
			for (int i = 0; i <= 26; i++)
				if (Inventory.ParseWeaponID(i) != null)
					Assert.True(assets.GetWeaponAsset(Inventory.ParseWeaponID(i)) != null, Inventory.ParseWeaponID(i));
			GameData.GetInstance().CreateNewProfile("Bob");
			Assert.Same(assets.GetWeaponAsset(Inventory.DEFAULT_BOW_ID), GameData.GetInstance().GetInventory().GetEquippedWeapon());

			// Tutorials and dialogs became sequences.
			Assert.Contains("tutorial1_forest1_enter_village1", GameData.GetInstance().TutorialsData.GetDataDictionary().Keys);
			Assert.Contains("forest1_dialog2_seq", GameData.GetInstance().GetInterventionsData.GetDataDictionary().Keys);
		}
	}
}
